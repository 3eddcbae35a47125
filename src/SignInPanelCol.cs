/*
 * Shows a seven-day sign-in calendar backed by lygame.GameSign and pays rewards through
 * lygame.LyGameRank. Start wires the buttons and lays out the slots with SetSignInfo. It then
 * calls isActiveSignBtn, which keeps the panel open only when a sign-in is due. A successful
 * sign-in marks its slot done, highlights the next slot and starts SignTX. SignTX plays an effect,
 * adds that day's reward of item 1001 after two seconds, and closes the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using EvriDor.Managers;
using EvriDor;


public class SignInPanelCol : MonoBehaviour
{
    Button btnSignInClose;
    Button btnSginInDay;

    Transform signInDays;

    GameObject imgSignRedPot;
    GameObject imgSignMask;
    Text txtGPDiamondCount;


    // Use this for initialization
    void Start()
    {
        btnSignInClose = GameObject.Find("btnSignInClose").GetComponent<Button>();
        btnSginInDay = GameObject.Find("btnSginInDay").GetComponent<Button>();

        signInDays = GameObject.Find("SignInDay").transform;
        imgSignRedPot = GameObject.Find("imgSignRedPot");
        txtGPDiamondCount = GameObject.Find("txtGPDiamondCount").GetComponent<Text>();

        imgSignMask = GameObject.Find("imgSignMask");

        btnSignInClose.onClick.AddListener(BtnSignInCloseClick);
        btnSginInDay.onClick.AddListener(BtnSginInClick);


        SetSignInfo();
        isActiveSignBtn();

        imgSignMask.SetActive(false);

    }
    void SetSignInfo()
    {
        int lastAndCurrentIntervalSignDay = lygame.GameSign.getLastAndCurrentIntervalSignDay(EvriDor.Tools.Tools.mode_id);
        // A gap of more than one day since the last sign-in breaks the streak, so the count is
        // reset.
        if (lastAndCurrentIntervalSignDay > 1)
        {
            lygame.GameSign.resetSignNum(EvriDor.Tools.Tools.mode_id);
        }

        int signNum = lygame.GameSign.getSignNum(EvriDor.Tools.Tools.mode_id);
        // Needs at least seven children under SignInDay, each with an Image and two children, and
        // at least seven entries in signInDiamondRewards.
        for (int i = 0; i < 7; i++)
        {
            Transform t_NeedSignData = signInDays.GetChild(i);
            Text signTips = t_NeedSignData.GetChild(0).GetComponent<Text>();
            signTips.text = string.Empty + DataSetter.Instance.signInDiamondRewards[i];

            // A finished seven-day streak is reset once a new sign-in is due. The count is then
            // read again so the rest of the loop uses it.
            if (lygame.GameSign.isNeedSign(EvriDor.Tools.Tools.mode_id) && signNum == 7)
            {
                lygame.GameSign.resetSignNum(EvriDor.Tools.Tools.mode_id);
                signNum = lygame.GameSign.getSignNum(EvriDor.Tools.Tools.mode_id);
            }

            // Slots before signNum are done, the slot at signNum is today, and later slots are
            // still ahead. With signNum 3, slots 0 to 2 show their second child, slot 3 uses
            // sign_today and slots 4 to 6 use sign_after. With signNum 7 all seven show as done.
            if (i < signNum)
            {
                t_NeedSignData.GetComponent<Image>().sprite = Resources.Load("Icons/sign_done", typeof(Sprite)) as Sprite;
                t_NeedSignData.GetChild(0).gameObject.SetActive(false);
                t_NeedSignData.GetChild(1).gameObject.SetActive(true);
            }

            else if(i > signNum)
            {
                t_NeedSignData.GetComponent<Image>().sprite = Resources.Load("Icons/sign_after", typeof(Sprite)) as Sprite;
                t_NeedSignData.GetChild(0).gameObject.SetActive(true);
                t_NeedSignData.GetChild(1).gameObject.SetActive(false);
            }

            else
            {
                t_NeedSignData.GetComponent<Image>().sprite = Resources.Load("Icons/sign_today", typeof(Sprite)) as Sprite;
                t_NeedSignData.GetChild(0).gameObject.SetActive(true);
                t_NeedSignData.GetChild(1).gameObject.SetActive(false);
            }
        }
    }
    private void isActiveSignBtn()
    {

        // The button and the panel follow the same test, so the panel only stays open on a day
        // when a sign-in is possible.
        if (lygame.GameSign.isNeedSign(EvriDor.Tools.Tools.mode_id))
        {
            btnSginInDay.interactable = true;
            gameObject.SetActive(true);
        }
        else
        {
            btnSginInDay.interactable = false;
            gameObject.SetActive(false);
        }
    }
    private void BtnSignInCloseClick()
    {
        WSingleton<SoundManager>.Instance.PlaySfx(EvriDor.Managers.SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString(), false);
        gameObject.SetActive(false);
    }
    private void BtnSginInClick()
    {
        WSingleton<SoundManager>.Instance.PlaySfx(EvriDor.Managers.SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString(), false);

        lygame.GameSign.sign(EvriDor.Tools.Tools.mode_id, (int retCode) =>
        {
            Debug.Log(retCode);
            if (retCode == 0) //签到成功
            {
                imgSignRedPot.SetActive(false);
                btnSginInDay.interactable = false;
                // signNum now includes this sign-in, so the slot just signed is signNum - 1. After
                // the third day signNum is 3, so slot 2 is marked done and slot 3 gets the today
                // sprite. On day 7 there is no next slot.
                int signNum = lygame.GameSign.getSignNum(EvriDor.Tools.Tools.mode_id);

                signInDays.GetChild(signNum - 1).GetComponent<Image>().sprite = Resources.Load("Icons/sign_done", typeof(Sprite)) as Sprite;
                signInDays.GetChild(signNum - 1).GetChild(0).gameObject.SetActive(false);
                signInDays.GetChild(signNum - 1).GetChild(1).gameObject.SetActive(true);
                if (signNum < 7)
                {
                    signInDays.GetChild(signNum).GetComponent<Image>().sprite = Resources.Load("Icons/sign_today", typeof(Sprite)) as Sprite;
                }
                StartCoroutine(SignTX(signNum));
                print(lygame.GameSign.isNeedSign(EvriDor.Tools.Tools.mode_id));
            }
            else if (retCode == -1) //签到已达到上限
            {
                lygame.LyGames.showToast("签到已达到上限");
            }
        });
    }
    IEnumerator SignTX(int num)
    {
        GameObject signTX = Resources.Load("Particales/brick world_eff/qandao", typeof(Object)) as GameObject;
        imgSignMask.SetActive(true);
        GameObject tx = Instantiate(signTX);
        // The effect position is set only for a 1080 by 2160 screen. Other sizes keep the prefab's
        // own position.
        if (Screen.width == 1080 && Screen.height == 2160)
        {
            tx.transform.position = new Vector3(0.046f, 1.058f, 89.985f);
        }
        
        // The effect lasts half a second past the two-second wait.
        Destroy(tx, 2.5f);
        yield return new WaitForSeconds(2f);
        // num - 1 is the slot just signed. If this object is deactivated during the wait, the
        // coroutine stops before this line runs.
        lygame.LyGameRank.addSelfGoods(EvriDor.Tools.Tools.mode_id, 1001, DataSetter.Instance.signInDiamondRewards[num - 1], 0);
        txtGPDiamondCount.text = lygame.LyGameRank.getSelfGoods(EvriDor.Tools.Tools.mode_id, 1001, 0) + string.Empty;
        imgSignMask.SetActive(false);

        this.gameObject.SetActive(false);

        yield return null;
    }
}
