/*
 * Runs one round of the stacking game: each group of three or four falling cubes is spawned on
 * free cells next to each other, turned so it sits closest to the pos marker, and then handed to
 * CubeCol to fall and lock. Scripts coordinate through static flags. CubeCol sets isCreate when a
 * group's first cube lands, and Update then checks stack height with RayObjs before CreateCubeFly
 * spawns the next group. gameJieSuan, isRevive and isChangeCamera trigger game over, revive and
 * camera follow. Landed cubes carry the CubeFlood tag, and DestoryCube clears full layers; CubeCol
 * calls it after each landing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using lygame;
using EvriDor.Managers;
using EvriDor.Tools;
using EvriDor.Modules;

public class BuildingBlockGameCol : MonoBehaviour {

    public GameObject pos;

    private Text txtScore;
    private Text txtDiamondCount;

    private static GameObject DesTX;    //爆炸块

    private bool isUseGuoDiamond;
    /// <summary>
    /// Set to request GameOver on the next Update, which clears it again after the call.
    /// </summary>
    public static bool gameJieSuan;
    public static bool isChangeCamera;
    /// <summary>
    /// Set to revive: the next Update removes high cubes, marks the diamond revive as used and
    /// spawns a new group one second later.
    /// </summary>
    public static bool isRevive;

    public GameObject GameOverPanel;
    public GameObject imgMask;

    public GameObject UseDiamondPanel;

    public static int score;
    Transform spheres;

    private static Camera mainCamera;

    /// <summary>
    /// True from spawning a group until CubeCol sees it land on a CubeFlood cube; while true,
    /// Update checks whether the group is near the top of the stack.
    /// </summary>
    public static bool isFly;
    public static bool isGameOver;
    public int colorSpeed = 12;           //颜色切换速度，数值越小颜色切换越快
    private Transform parent;
    private static GameObject bigTX;
    private GameObject[] Cubes;
    private UnityEngine.Object CubeParentObj;
    private UnityEngine.Object blockFirstPlayObj;
    /// <summary>
    /// Landed cubes, sorted by ascending y by CubeFloodSort so that the last entry is the highest
    /// one.
    /// </summary>
    private static GameObject[] CubeFlood;
    private GameObject[] rayObjs;
    public int id = 1;
    /// <summary>
    /// Number of empty ground-layer cells (names below 10) with a clear column above, counted by
    /// ChangeSpheresPos; the first cube of a group draws its emptySphere index below this count.
    /// </summary>
    private int firstCount;
    /// <summary>
    /// Random.Range with ints excludes its upper bound, so this is 3 or 4.
    /// </summary>
    private int createCount;

    private int posID;      //生成的方块的索引值（所在球体的索引值）
    private int posid;      //用于第一个方块记录位置，保证相邻方块生成时可以得到方块旁边对应的球体的索引值
    private int bestTurn;   //用于记录多个方块旋转后距离平台最近的方块数量，选取最近值旋转
    public Color[] BgColorStart;          //老版本
    public Color[] BgColorEnd;            //老版本
    Transform spheresPos;

    public static List<GameObject> emptySphere;    //新版本（空白方块集合）
    public static bool isActiveTips;               //是否开启提示
    public static List<int> posWeis;              //方块的具体位置

    private int colorIndex = 1;
    public static bool isCreate;                       //是否可以开始生成方块并随机位置

    private static BuildingBlockGameCol instance;
    public static BuildingBlockGameCol Instance {                    //单例
        get {
            if (null == instance) {
                instance = FindObjectOfType<BuildingBlockGameCol>();
            }
            return instance;
        }
    }
    private BuildingBlockGameCol() { }

    public Material[] myMaterial;
    /// <summary>
    /// Material slot for the current group; it advances once before each group, so all cubes in one
    /// group share one material.
    /// </summary>
    private int index;

    public GameObject imgBg;
    private StackingUp.Modules.BgGradientCtrl bgGradientCtrl;

    /// <summary>
    /// Starts on a random color pair, then every 8 seconds begins a gradient change to the next
    /// pair. After the last pair it wraps to 0. Example with 3 pairs starting at 1: 1, 2, 0, 1, and so on.
    /// </summary>
    IEnumerator ChangeColorEnum()
    {
        colorIndex = Random.Range(0, BgColorStart.Length);
        bgGradientCtrl.SetColor(BgColorStart[colorIndex], BgColorEnd[colorIndex]);
        while (true) {
            bgGradientCtrl.ChangeColor(BgColorStart[colorIndex], BgColorEnd[colorIndex], colorSpeed);
            yield return new WaitForSeconds(8f);
            colorIndex++;
            if (colorIndex >= BgColorStart.Length) {
                colorIndex = 0;
            }
        }
    }

    /// <summary>
    /// Looks up scene objects and prefabs, shows the banner ad, starts the music and resets the
    /// score; a first-time player gets the tutorial group instead of a random one.
    /// </summary>
    void Start () {
        bgGradientCtrl = imgBg.GetComponent<StackingUp.Modules.BgGradientCtrl>();
        StartCoroutine(ChangeColorEnum());
        LyAds.openAd("banner", (isSuccess) => {
            if (isSuccess) {
                LyAnalytics.eventNum("count_els_banner");
            }
        });
        //AdjustAudioSourceVolume  假如要调整音量的音频组件枚举
        SoundManager.Instance.AdjustAudioSourceVolume(SoundManager.AudioSourceType.block, 0.25f);
        //播块游戏背景音乐source枚举 ; 填加背景音乐枚举中的背景音乐名称;循环播放的开关
        SoundManager.Instance.PlaySfx(SoundManager.AudioSourceType.BgMusic, SoundManager.BrickMusic.blockbgm.ToString(), true); //block背景音乐

        isGameOver = false;                         //是否游戏结束     20180620
        
        //UI Assignment
        txtScore = GameObject.Find("txtScore").GetComponent<Text>();
        txtDiamondCount = GameObject.Find("txtDiamondCount").GetComponent<Text>();

        //方块 Assignment
        bigTX = transform.parent.Find("exp_big").gameObject;
        parent = GameObject.Find("parent").transform;
        mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
        rayObjs = GameObject.FindGameObjectsWithTag("rayObj");
        CubeParentObj = Resources.Load("Prefabs/BuildingBlock/CubeFly", typeof(GameObject));
        blockFirstPlayObj = Resources.Load("Prefabs/BuildingBlock/blockFirstPlay", typeof(GameObject));

        DesTX = Resources.Load("Particales/kubic/exp_big", typeof(GameObject)) as GameObject;

        spheres = GameObject.Find("spheres").transform;
        spheresPos = GameObject.Find("spheresPos").transform;

        // Shows the player's count of goods 1001 for Tools.mode_id; RayObjs checks the same count
        // against 20 to offer the revive.
        txtDiamondCount.text = "" + LyGameRank.getSelfGoods(Tools.mode_id, 1001, 0);

        score = 0;

        if (DataManager.Instance.GameData.isFirstBlock)        //新手教学
        {
            FirstPlay();
        }
        else
        {
            CreateCubeFly();
        }
    }

    /// <summary>
    /// Tutorial setup: spawns three cubes at the fixed points pos1, pos2 and pos4. Only the first
    /// is marked isFirst, so its landing alone triggers the next group. They fall at speed 5 for
    /// one second before FirstPlayPause freezes them.
    /// </summary>
    void FirstPlay()
    {
        Instantiate(blockFirstPlayObj, transform);

        for (int i = 1; i < 4; i++)
        {
            if (i == 1)
            {
                GameObject cube = Instantiate(CubeParentObj) as GameObject;
                cube.GetComponent<CubeCol>().isFirst = true;
                cube.GetComponent<Renderer>().material = myMaterial[index];
                cube.transform.SetParent(parent);
                cube.transform.position = GameObject.Find("pos" + 1).transform.position;
            }
            else if (i == 2)
            {
                GameObject cube = Instantiate(CubeParentObj) as GameObject;
                cube.transform.SetParent(parent);
                cube.GetComponent<Renderer>().material = myMaterial[index];
                cube.transform.position = GameObject.Find("pos" + 2).transform.position;
            }
            else
            {
                GameObject cube = Instantiate(CubeParentObj) as GameObject;
                cube.transform.SetParent(parent);
                cube.GetComponent<Renderer>().material = myMaterial[index];
                cube.transform.position = GameObject.Find("pos" + 4).transform.position;
            }
        }
        CubeTipsCol.isActive = true;
        CubeCol.speed = 5;
        Invoke("FirstPlayPause", 1f);
    }

    /// <summary>
    /// Zeroing the shared static speed stops every falling cube at once; the mask is then shown and
    /// BaseRotate.isFirst is set.
    /// </summary>
    void FirstPlayPause()
    {
        CubeCol.speed = 0;
        imgMask.SetActive(true);
        BaseRotate.isFirst = true;
    }

    /// <summary>
    /// Clears the tutorial flag and rebuilds the empty-cell list. Unless the round is over, it then
    /// spawns one group: the first cube goes on a random ground cell, and each later cube goes one
    /// unit from the previously placed cube. Every cube gets this call's id, so CubeCol can lock
    /// them as one group.
    /// </summary>
    public void CreateCubeFly()
    {
        DataManager.Instance.GameData.isFirstBlock = false;
        DataManager.SaveByJson();
        ChangeSpheresPos();

        if (!isGameOver)
        {
            createCount = Random.Range(3, 5);
            index++;
            if (index >= myMaterial.Length)
            {
                index = 0;
            }
            for (int i = 1; i <= createCount; i++)
            {
                if (i == 1)
                {
                    // The first cube takes an index between 0 and firstCount-1 of emptySphere.
                    posID = Random.Range(0, firstCount);
                    // Cells are named by number. posid keeps the last placed cell so that the next
                    // cube spawns beside it, and the spawn point is the object named "pos" plus
                    // that number.
                    posid = int.Parse(emptySphere[posID].name);
                    GameObject cube = Instantiate(CubeParentObj) as GameObject;
                    cube.GetComponent<CubeCol>().isFirst = true;
                    cube.GetComponent<CubeCol>().ID = id;
                    cube.GetComponent<Renderer>().material = myMaterial[index];
                    cube.transform.SetParent(parent);
                    cube.name = "CubeFly0" + id;
                    cube.transform.position = GameObject.Find("pos" + posid).transform.position;
                    // Removing the cell keeps later cubes of the same group off it.
                    emptySphere.RemoveAt(posID);
                }

                else    //相邻两方块所在的球体应该相邻并且在同一水平面
                {
                    List<GameObject> posList = new List<GameObject>();
                    // Position of the previously placed cell, used as the anchor for the neighbour
                    // search.
                    Vector3 posi = GameObject.Find(posid + "").transform.position;
                    foreach (var item in emptySphere)
                    {
                        float ds = Vector3.Distance(posi, item.transform.position);
                        // A distance between 0.9 and 1.1 keeps only cells one unit away; the
                        // anchor itself (0) and diagonal cells (about 1.41) are excluded.
                        if (ds <= 1.1f && ds > .9f)
                        {
                            // Names 1 to 9 are the ground layer and always qualify. A higher cell
                            // n qualifies only if cell n-9, one 9-cell layer below, is not empty.
                            // Example: cell 14 is allowed only when cell 5 is filled.
                            if (int.Parse(item.name) <= 9)
                            {
                                posList.Add(item);
                                continue;
                            }
                            GameObject ps = GameObject.Find((int.Parse(item.name) - 9).ToString());
                            if (!emptySphere.Contains(ps))
                            {
                                posList.Add(item);
                            }
                        }
                    }

                    // If no neighbour qualifies, this cube is skipped, so a group can end up
                    // smaller than createCount.
                    if (posList.Count != 0)
                    {
                        posID = Random.Range(0, posList.Count);
                        posid = int.Parse(posList[posID].name);
                        GameObject cube = Instantiate(CubeParentObj) as GameObject;
                        cube.GetComponent<CubeCol>().ID = id;
                        cube.GetComponent<Renderer>().material = myMaterial[index];
                        cube.transform.SetParent(parent);
                        cube.name = "CubeFly" + id;
                        cube.transform.position = GameObject.Find("pos" + posid).transform.position;

                        emptySphere.Remove(posList[posID]);
                    }
                }
            }
            // Turns the new group to its best orientation before it starts falling.
            RandomPosWeis();
            id++;
            // Resets the fall speed; each new cube's CubeCol.Start then raises it by score times
            // 0.001.
            CubeCol.speed = 5;
            isFly = true;
            isActiveTips = true;
            CubeTipsCol.isActive = true;
        }
    }

    /// <summary>
    /// Sums every falling cube's distance to pos for the current orientation and after each of
    /// three further 90° turns around spheresPos. It stores in bestTurn which sum (1 to 4) was smallest,
    /// and ties go to the earliest. The cubes end up turned 270° from where they started, and
    /// RandomPosWeis completes the turn.
    /// </summary>
    void RotateCubeFly()
    {
        GameObject[] CubeFlys = GameObject.FindGameObjectsWithTag("CubeFly");
        float minDistance = 0;
        float distance = 0;
        foreach (var cube in CubeFlys)
        {
            float ds = Vector3.Distance(cube.transform.position, pos.transform.position);
            distance += ds;
        }

        float distance2 = 0;
        foreach (var cube in CubeFlys)
        {
            cube.transform.RotateAround(spheresPos.position, Vector3.up, 90);
            float ds = Vector3.Distance(cube.transform.position, pos.transform.position);
            distance2 += ds;
        }
        if (distance < distance2)
        {
            minDistance = distance;
        }
        else
        {
            minDistance = distance2;
        }

        float distance3 = 0;
        foreach (var cube in CubeFlys)
        {
            cube.transform.RotateAround(spheresPos.position, Vector3.up, 90);
            float ds = Vector3.Distance(cube.transform.position, pos.transform.position);
            distance3 += ds;
        }
        if (distance3 < minDistance)
        {
            minDistance = distance3;
        }

        float distance4 = 0;
        foreach (var cube in CubeFlys)
        {
            cube.transform.RotateAround(spheresPos.position, Vector3.up, 90);
            float ds = Vector3.Distance(cube.transform.position, pos.transform.position);
            distance4 += ds;
        }
        if (distance4 < minDistance)
        {
            minDistance = distance4;
        }
        if (minDistance == distance)
        {
            bestTurn = 1;
            return;
        }
        if (minDistance == distance2)
        {
            bestTurn = 2;
            return;
        }
        if (minDistance == distance3)
        {
            bestTurn = 3;
            return;
        }
        if (minDistance == distance4)
        {
            bestTurn = 4;
            return;
        }

    }

    /// <summary>
    /// After RotateCubeFly the group sits at 270°, and the extra angle brings the total to the
    /// chosen orientation. Example: bestTurn 2 (best after one turn) adds 180 for 450°, which equals
    /// 90°. bestTurn 1 adds 90 to return to 360°, the start, and bestTurn 4 adds 0 and stays at 270°.
    /// </summary>
    void RandomPosWeis()
    {
        RotateCubeFly();
        GameObject[] CubeFlys = GameObject.FindGameObjectsWithTag("CubeFly");
        int angle = 0;
        switch (bestTurn)
        {
            case 1:
                angle = 90;
                break;
            case 2:
                angle = 180;
                break;
            case 3:
                angle = -90;
                break;
            case 4:
                angle = 0;
                break;
        }
        foreach (var cube in CubeFlys)
        {
            cube.transform.RotateAround(spheresPos.position, Vector3.up, angle);
        }
    }

    /// <summary>
    /// Drives the round from static flags set by other scripts. Each flag branch runs once per
    /// setting, except camera follow, which repeats every frame while isChangeCamera is true.
    /// </summary>
    void Update()
    {
        txtScore.text = score + "";
        if (DataManager.Instance.GameData.isFirstBlock)
        {
            // During the tutorial the score display is forced to 0.
            txtScore.text = "0";
        }
        if (isCreate && !isGameOver)
        {
            // RayObjs runs at 0.6 s, before CreateCubeFly at 0.8 s, so a too-tall stack sets
            // isGameOver first and CreateCubeFly then spawns nothing.
            Invoke("RayObjs", 0.6f);
            Invoke("CreateCubeFly", 0.8f);
            // Cleared at once so the two Invokes are scheduled only once per landing.
            isCreate = false;
        }
        if (isFly && !isGameOver)
        {
            CubeFloodSort();
            Cubes = GameObject.FindGameObjectsWithTag("CubeFly");
            // Once the first cube found is within 1.3 units above the highest landed cube and the
            // board is not rotating, the group is reparented from parent to this object.
            // CubeFloodSort runs first so that the last CubeFlood entry is that highest cube.
            if (Cubes[0].transform.position.y <= CubeFlood[CubeFlood.Length-1].transform.position.y + 1.3 && !BaseRotate.isRotate)
            {
                foreach (var cube in Cubes)
                {
                    cube.transform.SetParent(gameObject.transform);
                }
            }
        }


        if (gameJieSuan)
        {
            GameOver();
            gameJieSuan = false;
        }
        if (isRevive)
        {
            Revive();
            isRevive = false;
            // Marks the one diamond revive as used, so the next overflow in RayObjs goes straight
            // to GameOver.
            isUseGuoDiamond = true;
            isGameOver = false;
            BaseRotate.isClick = true;
            Invoke("CreateCubeFly", 1f);
        }
        if (isChangeCamera)
        {
            ChangeCamrea();
        }
    }

    /// <summary>
    /// How much camera size and height grow per unit of stack height in ChangeCamrea.
    /// </summary>
    public static float cameraSize = 0.31f;
    public static float cameraHight = 0.31f;
    /// <summary>
    /// Submits the score text to the leaderboard chosen by DataManager.rankID and only logs the
    /// result: 0 is success, -1 a network error, 1 a submit error; other codes are not logged.
    /// </summary>
    void SubmitBlockUserScore(string scores)
    {
        LyGameRank.submitRankScore(DataManager.rankID, scores, (retCode) =>
        {
            if (retCode == 0)
            {
                Debug.Log("Block: Submit score SUCCESS!");
            }
            else if (retCode == -1)
            {
                Debug.Log("Block: Submit score NETWORK ERROR!");
            }
            else if (retCode == 1)
            {
                Debug.Log("Block: Submit score SUBMIT RANK SCORE ERROR!");
            }
        });
    }

    /// <summary>
    /// Eases the orthographic size toward 7 plus cameraSize times the highest cube's y, and the
    /// camera height toward 63.5 plus cameraHight times it. Each frame covers 7% of the remaining
    /// gap. Example: a top cube at y 10 gives a target size of 10.1 and a height of 66.6.
    /// </summary>
    public static void ChangeCamrea()
    {
        CubeFloodSort();
        mainCamera.orthographicSize = Mathf.Lerp(mainCamera.orthographicSize, 7 + CubeFlood[CubeFlood.Length - 1].transform.position.y * cameraSize, 0.07f);
        Vector3 v3 = new Vector3(mainCamera.transform.position.x, 63.5f + CubeFlood[CubeFlood.Length - 1].transform.position.y * cameraHight, mainCamera.transform.position.z);
        mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position, v3, 0.07f);
    }

    /// <summary>
    /// Casts 20 units down from each rayObj marker to measure the stack. The lowest hit sets the
    /// spawn grid one unit above it, any hit above 12 ends the round, and a hit at 10 or more shows
    /// that marker's warning child.
    /// </summary>
    void RayObjs()
    {
        float posY = 20;
        foreach (var rayObj in rayObjs)
        {
            RaycastHit hit;
            if (Physics.Raycast(rayObj.transform.position, Vector3.down, out hit, 20))
            {
                if (hit.transform.position.y < posY)
                {
                    posY = hit.transform.position.y;
                }
                // Over 12 the round ends, unless no revive has been used yet and the player holds
                // at least 20 of goods 1001; in that case the paid revive panel is shown instead.
                if (hit.transform.position.y > 12)      //游戏结束
                {
                    SoundManager.Instance.PlaySfx(SoundManager.AudioSourceType.brick, SoundManager.BrickMusic.gameOverMusic.ToString(), false);
                    if (isUseGuoDiamond || LyGameRank.getSelfGoods(Tools.mode_id, 1001, 0) < 20)
                    {
                        GameOver();
                    }
                    else
                    {
                        BaseRotate.isClick = false;
                        UseDiamondPanel.SetActive(true);
                    }
                    // isGameOver is set either way, so Update stops spawning. The break ends the
                    // scan, so posY reflects only the columns checked so far.
                    isGameOver = true;
                    break;
                }
                if (hit.transform.position.y >= 10)
                {
                    rayObj.transform.GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    rayObj.transform.GetChild(0).gameObject.SetActive(false);
                }
            }
        }
        Vector3 v3 = spheres.position;
        // Sets the spawn grid height: a lowest hit at 3 gives y 4, a hit at 0.5 or lower gives y
        // 1, and with no hits posY stays 20, so the grid goes to 21.
        if (posY <= 0.5f)
        {
            v3.y = 1;
        }
        else
        {
            v3.y = posY + 1;
        }
        spheres.position = v3;
    }

    /// <summary>
    /// Destroys every CubeFlood object above y 7 to make room; each destroyed cube that carries
    /// CubeCol adds a point through its OnDestroy.
    /// </summary>
    void Revive()
    {
        CubeFlood = GameObject.FindGameObjectsWithTag("CubeFlood");
        foreach (var cube in CubeFlood)
        {
            if (cube.transform.position.y > 7)
            {
                Destroy(cube);
            }
        }
        isGameOver = false;
        BaseRotate.isClick = true;
    }

    /// <summary>
    /// Shows the fail ad and sets rankID to the block leaderboard before submitting, so the score
    /// goes there. It then blocks board input and shows the game-over panel.
    /// </summary>
    void GameOver()
    {
        LyAds.openAd("level_fail", (isSuccess) => {
            if (isSuccess) {
                LyAnalytics.eventNum("count_els_level_fali");
            }
        });
        DataManager.rankID = RankUI.blockRankId;                 //调转到排行榜界面后获取到的积木排行榜ID 20180620
        SubmitBlockUserScore(score + "");
        isGameOver = true;
        BaseRotate.isClick = false;
        GameOverPanel.SetActive(true);
    }

    /// <summary>
    /// Rebuilds emptySphere from the child spheres. A cell counts only if nothing overlaps its
    /// centre and a ray 7 units up hits nothing or hits an object not tagged CubeFlood. firstCount
    /// counts only the ground cells with nothing above them.
    /// </summary>
    void ChangeSpheresPos()
    {
        emptySphere = new List<GameObject>();        //儲存生成球体位置可用（空白列表）
        posWeis = new List<int>();
        firstCount = 0;
        foreach (Transform sphere in spheres)
        {
            Collider[] co = Physics.OverlapSphere(sphere.position, .01f);        //获取空白球体
            if (co.Length == 0)
            {
                RaycastHit hit;
                if (Physics.Raycast(sphere.position, Vector3.up, out hit, 7))
                {
                    if (hit.transform.tag != "CubeFlood")
                    {
                        emptySphere.Add(sphere.gameObject);
                    }
                }
                else
                {
                    if (int.Parse(sphere.gameObject.name) < 10)
                    {
                        firstCount++;             //记录第一层球的个数，方便第一个方块出现的位置索引比较合理
                    }
                    emptySphere.Add(sphere.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Scans layers y 1 to 12, each a band of ±0.2 around the whole number. When a layer reaches 9
    /// cubes it is destroyed, every cube above it becomes non-kinematic and falls again, and the
    /// big explosion is shown at that height. Each destroyed cube with CubeCol adds one point in
    /// OnDestroy, so a cleared layer is worth 9.
    /// </summary>
    public static void DestoryCube()
    {
        GameObject[] CubeFlood = GameObject.FindGameObjectsWithTag("CubeFlood");

        //判断每一层中的方块是否都达到9方块，达到就销毁删除该层方块
        for (int i = 1; i < 13; i++)
        {
            List<GameObject> tmpCube = new List<GameObject>();

            foreach (var item in CubeFlood)
            {
                if (item.transform.position.y > i - .2f)
                {
                    if (item.transform.position.y < i + .2f)
                    {
                        tmpCube.Add(item);
                    }
                    // Checked after every add, so the layer clears as soon as the ninth cube is
                    // found; the break then ends this layer's scan.
                    if (tmpCube.Count == 9)         //某一层已经9方块了
                    {
                        SoundManager.Instance.PlaySfx(SoundManager.AudioSourceType.brick, SoundManager.BrickMusic.desCubeMusic.ToString(), false);
                        float posY = tmpCube[0].transform.position.y;      //记录消除层级的坐标，上层的方块做动画向下移动
                        foreach (var item1 in tmpCube)
                        {
                            Destroy(item1);
                        }
                        foreach (var item2 in CubeFlood)
                        {
                            if (item2.transform.position.y > posY + 0.3f)     //上层块
                            {
                                item2.GetComponent<Rigidbody>().isKinematic = false;
                                CubeCol.speed = 5f;
                                item2.GetComponent<CubeCol>().childXiaLuo = true;       //下落开关设置为ture
                            }
                        }
                        bigTX.transform.position = new Vector3(0, posY - 0.5f, 0);
                        bigTX.SetActive(true);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Refreshes CubeFlood and bubble-sorts it by ascending y, so the last entry is the highest
    /// landed cube; with 0 or 1 entries it returns without sorting.
    /// </summary>
    static void CubeFloodSort()
    {
        CubeFlood = GameObject.FindGameObjectsWithTag("CubeFlood");
        if (CubeFlood.Length <= 1)
        {
            return;
        }
        GameObject temp;
        for (int k = 0; k < CubeFlood.Length - 1; k++)
        {
            for (int j = 0; j < CubeFlood.Length - 1 - k; j++)
            {
                if (CubeFlood[j].transform.position.y > CubeFlood[j + 1].transform.position.y)
                {
                    temp = CubeFlood[j + 1];
                    CubeFlood[j + 1] = CubeFlood[j];
                    CubeFlood[j] = temp;
                }
            }
        }
    }
}
// 颜色数据
[System.Serializable]
public class ColorData
{
    [Tooltip("层块材质色度数组")]
    public Color[] colorArray = null;
    [Tooltip("背景图顶部颜色")]
    public Color bgTopColor;
    [Tooltip("背景图底部颜色")]
    public Color bgBottomColor;
    [Tooltip("两个色度之间渐变的段落数量")]
    public int gradientSegments = 0;

    /// <summary>
    /// Sets only the colors and the segment count; bgTopColor and bgBottomColor keep their default
    /// values.
    /// </summary>
    public ColorData(Color[] colorArray, int gradientSegments)
    {
        this.colorArray = colorArray;
        this.gradientSegments = gradientSegments;
    }
}
