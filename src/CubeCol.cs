/*
 * Moves one falling cube and locks its whole group when it lands. Each cube falls at the shared
 * static speed while childXiaLuo is true. When it lands on a CubeFlood cube below it, every cube
 * with the same ID is snapped, frozen, retagged CubeFlood and scored, and layer clearing and
 * camera follow start 0.1 s later. The group's isFirst cube notices its own retag in Update and
 * sets BuildingBlockGameCol.isCreate once, which starts the next group.
 */
using System.Collections.Generic;
using UnityEngine;
using EvriDor.Managers;

public class CubeCol : MonoBehaviour {

    private Transform bases;

    public static float speed = 0; //方块下落速度

    private Rigidbody rigid;

    public bool isFirst;

    private string selfTag;  //用于记录最初始的Tag

    public bool childXiaLuo = true;
    public int ID;

    private Object littleTX;
    private Transform parent;
    private Component[] coms;
    private List<GameObject> objs;
    private bool isf = true;
    void Start()
    {
        littleTX = Resources.Load("Particales/kubic/exp_little", typeof(GameObject));
        parent = GameObject.Find("parent").transform;
        bases = GameObject.Find("base").transform;
        selfTag = gameObject.tag;
        rigid = GetComponent<Rigidbody>();
        // Each new cube raises the shared speed by score times 0.001; a value above 9 drops back
        // to 8.
        speed = speed + BuildingBlockGameCol.score * 0.001f;
        if (speed > 9)
        {
            speed = 8;
        }
    }

    void Update () {
        if (childXiaLuo)
        {
            transform.Translate(new Vector3(0, -speed * Time.deltaTime, 0));
        }
        if (gameObject.tag != selfTag && isFirst && isf)
        {
            //block播放下落碰撞音效
            SoundManager.Instance.PlaySfx(SoundManager.AudioSourceType.block, SoundManager.BrickMusic.floow.ToString(), false); 

            CubeTipsCol.isActive = false;
            BuildingBlockGameCol.isCreate = true;
            isf = false;
        }
    }

    void FixedUpdate()
    {

    }

    void OnDestroy()
    {
        BuildingBlockGameCol.score++;
    }

    void OnCollisionEnter(Collision collision)
    {
        GameObject litTX = Instantiate(littleTX, transform.position + new Vector3(0,-.5f,0), transform.rotation) as GameObject;
        Destroy(litTX, .6f);
        // Counts as a landing only if the other cube's centre is more than 0.2 below this one.
        if (collision.transform.position.y < (transform.position.y - .2f) && collision.transform.tag == "CubeFlood")      
        {
            BuildingBlockGameCol.isFly = false;
            coms = parent.GetComponentsInChildren<CubeCol>();
            objs = new List<GameObject>();
            foreach (var item in coms)
            {
                if (item.gameObject.GetComponent<CubeCol>().ID == ID)
                {
                    objs.Add(item.gameObject);
                }
            }
            //置入父节点，下落开关设置为false
            foreach (var item in objs)
            {
                item.transform.SetParent(bases);
                item.GetComponent<CubeCol>().childXiaLuo = false;
                Vector3 v3 = item.transform.position;
                // Snaps the height to a whole unit, for example 3.47 to 3, so it matches the layer
                // bands in DestoryCube.
                v3.y = Mathf.RoundToInt(v3.y);
                item.transform.position = v3;
                item.GetComponent<Rigidbody>().isKinematic = true;
                // Only cubes not yet tagged CubeFlood score, so cubes that fall again after a
                // clear add nothing here.
                if (item.tag != collision.transform.tag)
                {
                    item.tag = collision.transform.tag;
                    BuildingBlockGameCol.score++;
                }
            }
            Invoke("Dealty", .1f);
        }
    }

    void Dealty()
    {
        BuildingBlockGameCol.DestoryCube();  //调用消除方块方法20180621
        BuildingBlockGameCol.isChangeCamera = true;  //开启跟随相机20180621
    }
}
