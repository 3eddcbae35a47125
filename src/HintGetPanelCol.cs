/*
 * Panel that trades 50 of item 1001 for 10 of item 1002 through the lygame.LyGameRank goods calls.
 * It then refreshes the two count texts and briefly shows a success or failure image.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using EvriDor.Managers;
using EvriDor;

public class HintGetPanelCol : MonoBehaviour
{
    Button btnHintClose;
    Button btnUseDiamond;
    Text txtDiamondCount, txtHintCount;
    GameObject imgGetHintTrue, imgGetHintFalse;
    GameObject imglHintGetBg;
    int consumeNum = 50;
    /// <summary>
    /// GameObject.Find only returns active objects, so every lookup must run before the background
    /// and images are hidden below.
    /// </summary>
    void Start()
    {
        btnHintClose = GameObject.Find("btnHintClose").GetComponent<Button>();
        btnUseDiamond = GameObject.Find("btnUseDiamond").GetComponent<Button>();
        imgGetHintTrue = GameObject.Find("imgGetHintTrue");
        imgGetHintFalse = GameObject.Find("imgGetHintFalse");
        imglHintGetBg = GameObject.Find("imglHintGetBg");
        txtDiamondCount = GameObject.Find("txtDiamondCount").GetComponent<Text>();
        txtHintCount = GameObject.Find("txtHintCount").GetComponent<Text>();

        btnHintClose.onClick.AddListener(BtnHintCloseClick);
        btnUseDiamond.onClick.AddListener(BtnUseDiamondClick);
        imglHintGetBg.SetActive(false);
        imgGetHintTrue.SetActive(false);
        imgGetHintFalse.SetActive(false);
    }

    private void BtnHintCloseClick()
    {
        WSingleton<SoundManager>.Instance.PlaySfx(EvriDor.Managers.SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString(), false);
        imglHintGetBg.SetActive(false);
    }

    private void BtnUseDiamondClick()
    {
        WSingleton<SoundManager>.Instance.PlaySfx(EvriDor.Managers.SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString(), false);
        imglHintGetBg.SetActive(false);
        // The balance is checked first, so the spend is only tried when it can cover consumeNum. A
        // balance of 120 passes and leaves 70, while a balance of 49 shows the failure image.
        if (lygame.LyGameRank.getSelfGoods(EvriDor.Tools.Tools.mode_id, 1001, 0) >= consumeNum)
        {
            bool isSuccess = lygame.LyGameRank.useSelfGoods(EvriDor.Tools.Tools.mode_id, 1001, consumeNum, 0);
            // If useSelfGoods returns false, nothing is added and no image is shown.
            if (isSuccess)
            {
                lygame.LyGameRank.addSelfGoods(EvriDor.Tools.Tools.mode_id, 1002, 10, 0);
                txtDiamondCount.text = lygame.LyGameRank.getSelfGoods(EvriDor.Tools.Tools.mode_id, 1001, 0) + string.Empty;
                txtHintCount.text = lygame.LyGameRank.getSelfGoods(EvriDor.Tools.Tools.mode_id, 1002, 0) + string.Empty;
                StartCoroutine(ActiveTips(imgGetHintTrue));
            }
        }
        else
        {
            StartCoroutine(ActiveTips(imgGetHintFalse));
        }
    }
    /// <summary>
    /// Shows the given image for one second, then hides it.
    /// </summary>
    IEnumerator ActiveTips(GameObject obj)
    {
        obj.SetActive(true);
        yield return new WaitForSeconds(1);
        obj.SetActive(false);
        yield return null;
    }
}
