/*
 * Revive prompt for the block game: paying from the player's goods revives the round, and
 * declining ends it, each through a static flag on BuildingBlockGameCol.
 */
using UnityEngine;
using UnityEngine.UI;
using EvriDor;
using EvriDor.Managers;
using EvriDor.Tools;
using lygame;

public class BlockUseRevivePanel : MonoBehaviour {
    Button btnRevive;
    Button btnNoRevive;

    Text txtDiamondCount;
    void Start() {
        btnRevive = GameObject.Find("btnRevive").GetComponent<Button>();
        btnNoRevive = GameObject.Find("btnNoRevive").GetComponent<Button>();
        txtDiamondCount = GameObject.Find("txtDiamondCount").GetComponent<Text>();

        btnRevive.onClick.AddListener(BtnReviveClick);
        btnNoRevive.onClick.AddListener(BtnNoReviveClick);
    }

    /// <summary>
    /// 使用复活
    /// </summary>
    private void BtnReviveClick() {
        SoundManager.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());

        // When the spend returns false, nothing else happens and the panel stays open for another
        // choice.
        if (LyGameRank.useSelfGoods(

            EvriDor.Tools.Tools.mode_id,
            1001,
            20,
            0)) {
            // Refreshes the shown count with the same goods query after spending.
            txtDiamondCount.text = LyGameRank.getSelfGoods(EvriDor.Tools.Tools.mode_id, 1001, 0) + "";
            BuildingBlockGameCol.isRevive = true;
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 不复活
    /// </summary>
    private void BtnNoReviveClick() {
        SoundManager.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        gameObject.SetActive(false);
        // Marks the round for settlement once the panel is hidden.
        BuildingBlockGameCol.gameJieSuan = true;
    }

}
