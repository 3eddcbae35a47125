/*
 * Runs the block game's game-over panel: Start finds its texts and buttons by scene object name,
 * shows the round's score, raises and saves the stored best score when it is beaten, then fills
 * the weekly rank rows. Rows come from the shared week rank list, or from the local user's own
 * record when that list is null or empty. Each button plays the UI click sound and loads a scene.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using EvriDor;
using EvriDor.Managers;
using EvriDor.Modules;
using EvriDor.Tools;

public class BlockGameOverPanelCol : MonoBehaviour {

    private Text txtCurrentScore;
    private Text txtHigHestScore;
    private Button btnReplay;
    private Button btnBack;
    private Button btnClose;

    public GameObject[] rankRowItems;
    public Sprite[] avatarSprites;

    private Data data;
    GlobalManager globalManager;

    /// <summary>
    /// Caches the global manager here; Unity calls OnEnable before Start, so InitializeRankRow can
    /// already use it.
    /// </summary>
    void OnEnable() {
        if (globalManager == null) {
            globalManager = GlobalManager.Instance;
        }
    }

    void Start() {
        data = DataManager.Instance.GameData;
        // Lookups use exact scene object names, so renaming one of these objects breaks Start.
        txtCurrentScore = GameObject.Find("txtCurrentScore").GetComponent<Text>();
        txtHigHestScore = GameObject.Find("txtHigHestScore").GetComponent<Text>();
        btnReplay = GameObject.Find("btnReplay").GetComponent<Button>();
        btnBack = GameObject.Find("btnBack").GetComponent<Button>();
        btnClose = GameObject.Find("btnClose").GetComponent<Button>();

        btnReplay.onClick.AddListener(BtnRePlayClick);
        btnBack.onClick.AddListener(BtnBackClick);
        btnClose.onClick.AddListener(BtnCloseClick);


        txtCurrentScore.text = BuildingBlockGameCol.score + "";

        // Only a strictly higher score is saved: with a best of 100, a score of 120 stores and
        // writes 120, while a score of 100 writes nothing.
        if (BuildingBlockGameCol.score > data.maxScore) {
            data.maxScore = BuildingBlockGameCol.score;
            DataManager.SaveByJson();
        }
        txtHigHestScore.text = string.Format("历史最高分 {0}", data.maxScore);

        InitializeRankRow();
    }

    private void InitializeRankRow() {

        List<lygame.GameRankUserInfo> weekRankInfo = globalManager.dataManager.WeekRankInfo;
        // With no rank data, row 0 shows the local user alone and every later row is blanked.
        if (weekRankInfo == null || weekRankInfo.Count == 0) {
            CreateOfflineUserRankItem();
            FillEmptyRankList(1);
            Debug.Log("No week rank infos from BackEnd! Won't show actual rank info.");
            return;
        }

        for (int i = 0; i < weekRankInfo.Count; i++) {
            print(weekRankInfo[i].user_name); print(weekRankInfo[i].score);
            // Stops after index 2, so at most the first three entries are shown.
            if (i > 2) { break; }

            //设置显示榜单排名信息的UI对象名称
            rankRowItems[i].name = "RankItem" + i;
            RankListItem rankItem = rankRowItems[i].GetComponent<RankListItem>();

            //获取显示所需的信息
            int rankID = weekRankInfo[i].rank_id;
            // The shown rank is the backend rank_id, not the row position.
            rankItem.SetNumRank(rankID.ToString());
            rankItem.EnableNumRank(true);
            // A head_id that does not parse leaves the index at 0: "7" picks avatarSprites[7],
            // while a non-numeric id falls back to the first sprite.
            int avatarIndex = 0;
            try {
                avatarIndex = int.Parse(weekRankInfo[i].head_id);
            } catch {
            }
            rankItem.SetUserAvatar(avatarSprites[avatarIndex]);
            rankItem.SetUserName(weekRankInfo[i].user_name);
            rankItem.SetScore(weekRankInfo[i].score);
        }

        // With two entries and four rows, rows 2 and 3 are blanked.
        if (weekRankInfo.Count < rankRowItems.Length) {
            FillEmptyRankList(weekRankInfo.Count);
        }

    }

    //离线状态或后台没有数据的时候隐藏多余的条目
    private void FillEmptyRankList(int startItemIndex) {
        for (int i = startItemIndex; i < rankRowItems.Length; i++) {
            // Empty rows are numbered from zero: with startItemIndex 1 and four rows they become
            // RankItem_Empty0 to RankItem_Empty2.
            rankRowItems[i].name = "RankItem_Empty" + (i - startItemIndex);
            RankListItem rankItem = rankRowItems[i].GetComponent<RankListItem>();
            rankItem.DisableAllInfo();
        }

    }

    /// <summary>
    /// 离线状态下专用
    /// </summary>
    private void CreateOfflineUserRankItem() {
        // Shows the local user as rank 1 with the saved best score; here head_id goes through
        // int.Parse with no fallback.
        RankListItem rankItem = rankRowItems[0].GetComponent<RankListItem>();
        rankItem.SetNumRank("1");
        rankItem.SetUserAvatar(avatarSprites[int.Parse(DataManager.Instance.UserInfo.head_id)]);
        rankItem.SetUserName(DataManager.Instance.UserInfo.user_name);
        rankItem.SetScore(data.maxScore.ToString());
    }

    /// <summary>
    /// 再来一局
    /// </summary>
    private void BtnRePlayClick() {
        SoundManager.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        SceneManager.LoadScene("BuildingBlock");
    }
    /// <summary>
    /// 主页
    /// </summary>
    private void BtnBackClick() {
        SoundManager.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        SceneManager.LoadScene("MainScence");
    }

    private void BtnCloseClick() {
        SoundManager.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        SceneManager.LoadScene("MainScence");
    }

}
