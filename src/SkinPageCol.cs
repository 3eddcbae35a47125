/*
 * Builds the skin grid. Start instantiates one skinItem prefab per DataSetter.skinDataList entry
 * under skinGrids, then appends one skinWait prefab and hides the lock tip.
 */
using UnityEngine;
using UnityEngine.UI;
using EvriDor.Managers;
using EvriDor;

public class SkinPageCol : MonoBehaviour
{

    GlobalManager globalManager;
    DataSetter dataSetter;

    Transform skinGrids;
    GameObject imgChoose;
    GameObject imgLockTips;
    GameObject skinItem;
    GameObject skinWait;


    void Start()
    {
        globalManager = WSingleton<GlobalManager>.Instance;
        dataSetter = WSingleton<DataSetter>.Instance;

        imgLockTips = GameObject.Find("imgLockTips");
        skinGrids = GameObject.Find("skinGrids").transform;
        imgChoose = GameObject.Find("imgChoose");

        skinItem = Resources.Load("Prefabs/Birck/skinItem", typeof(GameObject)) as GameObject;

        // For each skin, tells the item its skin id and index and loads its icon and lock overlay
        // by skin id. It shows btnMask only when skinUnlockDict marks the skin as not unlocked,
        // and simulates a click on the item matching currentSkinID so it starts selected.
        for(int i=0;i < dataSetter.skinDataList.Count; i++)
        {
            GameObject childSkinBtn = Instantiate(skinItem, skinGrids);

            SkinItemBtnClick skinItemScript = childSkinBtn.GetComponent<SkinItemBtnClick>();
            skinItemScript.SetRepresentedSkin(dataSetter.skinDataList[i].skinID);

            skinItemScript.MaskId(i);

            childSkinBtn.GetComponent<Image>().sprite = Resources.Load("Icons/skin_" + dataSetter.skinDataList[i].skinID, typeof(Sprite)) as Sprite;

            GameObject btnMask = childSkinBtn.transform.Find("btnMask").gameObject;

            btnMask.GetComponent<Image>().sprite = Resources.Load("Icons/skin_"+ dataSetter.skinDataList[i].skinID + "Unlock", typeof(Sprite)) as Sprite;

            btnMask.SetActive(!globalManager.dataManager.GameData.skinUnlockDict[dataSetter.skinDataList[i].skinID]);

            if (globalManager.dataManager.GameData.currentSkinID == dataSetter.skinDataList[i].skinID)
            {
                skinItemScript.BtnSkinItemClick();
            }
        }

        skinWait = Resources.Load("Prefabs/Birck/skinWait", typeof(GameObject)) as GameObject;
        // Instantiated after the loop, so it becomes the last child in the grid.
        Instantiate(skinWait, skinGrids);

        // Found above while still active, then hidden; a later GameObject.Find for it would fail
        // because Find skips inactive objects.
        imgLockTips.SetActive(false);
    }
}
