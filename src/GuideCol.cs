/*
 * Runs a two-step tutorial. First a finger hint drifts toward the target while Child2Drag waits
 * for the piece to be dropped. Then a second hint asks the player to bring child1 above child2.
 * Once child1 sits later in the sibling order, Pass plays a sound, marks the tutorial as played,
 * saves, and loads BrickWorld1 after two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using EvriDor.Managers;
using EvriDor;
using UnityEngine.SceneManagement;

public class GuideCol : MonoBehaviour
{
    public static bool isPassYi=false;
    bool first, second;
    public Transform imgPos, child1, child2,imgFinger,imgFinger2;
    Button btnChild1, btnChild2;
    public Text txtTips,txtPassTips;
    Vector3 v3Chu, offect;
    void Start()
    {
        v3Chu = imgFinger.position;
        // Keeps the finger at the offset it had from child2. With the finger at (500, 300) and
        // child2 at (400, 300) the offset is (100, 0), so the finger drifts toward imgPos plus
        // (100, 0) by 1.5% per fixed step.
        offect = v3Chu - child2.position;
        btnChild1 = child1.GetComponent<Button>();
        btnChild1.onClick.AddListener(BtnChild1Click);
    }

    private void BtnChild1Click()
    {
        btnChild1.transform.SetAsLastSibling();
    }

    private void FixedUpdate()
    {
        imgFinger.position = Vector3.Lerp(imgFinger.position, imgPos.position + offect, 0.015f);
    }
    private void Update()
    {
        if (isPassYi)
        {
            first = true;
            imgFinger.gameObject.SetActive(false);
            imgFinger2.gameObject.SetActive(true);
            txtTips.text = "请点击目标区域将其置于顶层以拼接成目标图形";
            isPassYi = false;
        }
        if (first)
        {
            int IndexOfChild1 = child1.transform.GetSiblingIndex();
            int IndexOfChild2 = child2.transform.GetSiblingIndex();
            if (IndexOfChild1 > IndexOfChild2)
            {
                StartCoroutine(Pass());
            }
        }
        
    }
    IEnumerator Pass()
    {
        WSingleton<SoundManager>.Instance.PlaySfx(EvriDor.Managers.SoundManager.AudioSourceType.brick, SoundManager.BrickMusic.passMusic.ToString(), false);
        txtTips.text = string.Empty;
        imgFinger2.gameObject.SetActive(false);
        txtPassTips.text = "与目标图形一致,恭喜过关!";
        // This is cleared before the first yield, which StartCoroutine reaches at once, so the
        // next Update does not start Pass again.
        first = false;
        DataManager.Instance.GameData.isFirstPlay = false;
        DataManager.SaveByJson();
        yield return new WaitForSeconds(2);
        SceneManager.LoadScene("BrickWorld1");
    }
}
