/*
 * Drives one entry of the skin list. Clicking the item moves the shared imgChoose marker onto it
 * and saves its skin as currentSkinID. Clicking its btnMask child opens the shared lock-tips panel
 * with that skin's unlock text and image. SetRepresentedSkin and MaskId must be called from
 * outside before any click, since they supply the skin ID and the index into
 * dataSetter.skinDataList.
 */
using UnityEngine;
using UnityEngine.UI;
using EvriDor.Managers;
using EvriDor;

public class SkinItemBtnClick : MonoBehaviour
{
    GlobalManager globalManager;
    DataSetter dataSetter;
    Transform imgChoose;
    Transform imgChoosePos;
    Transform scrollView;
    Button skinItemBtn;
    Button btnMask;
    GameObject btnMaskObj;
    private string representedSkinID;
    GameObject imgLockTips;
    Text txtSkinLock;
    Image imgSkinLock;
    Button btnLockClose;
    int id;
    private void Awake()
    {

        dataSetter = DataSetter.Instance;

        // GameObject.Find only finds active objects, so the lock-tips panel and its parts must be
        // active when each item wakes.
        txtSkinLock = GameObject.Find("txtSkinLock").GetComponent<Text>();
        imgSkinLock = GameObject.Find("imgSkinLock").GetComponent<Image>();
        imgLockTips = GameObject.Find("imgLockTips");
        btnLockClose = GameObject.Find("btnLockClose").GetComponent<Button>();



        btnMaskObj = transform.Find("btnMask").gameObject;
        btnMask = btnMaskObj.GetComponent<Button>();
        btnMask.onClick.AddListener(BtnMaskClick);
        btnLockClose.onClick.RemoveAllListeners();  //各皮肤共用一个关闭按钮，只留一个监听
        btnLockClose.onClick.AddListener(CloseBtnClick);

        skinItemBtn = GetComponent<Button>();
        imgChoosePos = transform.Find("imgChoosePos");
    }
    private void OnEnable()
    {
        // The shared objects are looked up on the first enable and then kept.
        if(globalManager == null)
        {
            globalManager = GlobalManager.Instance;
        }
        if(imgChoose == null)
        {
            imgChoose = GameObject.Find("imgChoose").GetComponent<Transform>();
        }
        if(scrollView == null)
        {
            scrollView = GameObject.Find("ScrollView").GetComponent<Transform>();
        }
        // Removing the listener before adding it keeps a single listener, however often the item
        // is enabled.
        skinItemBtn.onClick.RemoveListener(BtnSkinItemClick);
        skinItemBtn.onClick.AddListener(BtnSkinItemClick);
    }

    public void BtnSkinItemClick()
    {
        WSingleton<SoundManager>.Instance.PlaySfx(EvriDor.Managers.SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString(), false);
        // The marker is parented to scrollView, moved to this item's imgChoosePos, then parented
        // to this item. That leaves it a child of the chosen item, so it moves with the item.
        imgChoose.SetParent(scrollView);
        imgChoose.position = imgChoosePos.position;
        imgChoose.SetParent(transform);
        globalManager.dataManager.GameData.currentSkinID = representedSkinID;
        DataManager.SaveByJson();
    }
    public void SetRepresentedSkin(string skinID)
    {
        representedSkinID = skinID;
    }
    public void MaskId(int ID)
    {
        id = ID;
    }
    private void BtnMaskClick()
    {
        WSingleton<SoundManager>.Instance.PlaySfx(EvriDor.Managers.SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString(), false);
        imgLockTips.SetActive(true);
        txtSkinLock.text = dataSetter.skinDataList[id].unlockConditionText;
        // The sprite path is built from the skin ID, so a skinID of Woven would load
        // Icons/skin_WovenUnlock.
        imgSkinLock.sprite = Resources.Load("Icons/skin_" + dataSetter.skinDataList[id].skinID + "Unlock", typeof(Sprite)) as Sprite; 
    }
    public void CloseBtnClick()
    {
        WSingleton<SoundManager>.Instance.PlaySfx(EvriDor.Managers.SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString(), false);
        imgLockTips.SetActive(false);
    }
}
