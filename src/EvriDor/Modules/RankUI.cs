/*
 * Shows the weekly leaderboard using pooled RankListItem rows. OnEnable loads sprites once, builds
 * a row for each entry in DataManager.WeekRankInfo, and adds blank rows up to minListItemNum. It
 * then sizes the content to fit and fills the player's own row from LyGameRank. The two buttons
 * change the static DataManager.rankID, despawn the rows and rebuild. OnDisable returns every row
 * to the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EvriDor.Managers;
using PathologicalGames;
using lygame;
using EvriDor.Tools;

namespace EvriDor.Modules
{
    public class RankUI : MonoBehaviour
    {
        public Transform rankList;
        public GameObject userRankWindow;

        public Button btnStackRank;
        public Button btnBlockRank;
        public Transform imgStackPos;
        public Transform imgBlockPos;
        public GameObject imgRankChooseBg;
        public Image chooseImage;

        private ResourcesManager resManager;
        private DataManager dataManager;

        private RankListItem playerRankScript;
        private List<GameObject> listItems;
        private GameObject listItemPrefab;

        private Sprite[] rankListItemBgs = new Sprite[2];
        private Sprite[] crownIcons = new Sprite[3];
        private Sprite[] defaultAvatars = new Sprite[2]; //"male", "female"

        private bool isResLoaded = false;

        private string uiPoolName = "UIObjects";
        public int minListItemNum = 6;
        public float listSpacing = 15f;
        /// <summary>
        /// This ID is put into DataManager.rankID when the block leaderboard button is pressed.
        /// </summary>
        public static string blockRankId = "sdels";


        private void Awake()
        {
            resManager = WSingleton<ResourcesManager>.Instance;
            dataManager = WSingleton<DataManager>.Instance;
            // The stack-mode board is selected by default before any button is pressed.
            DataManager.rankID =  Tools.Tools.mode_id;
        }

        private void Start()
        {

            btnStackRank.onClick.AddListener(BtnStackRankClick);
            btnBlockRank.onClick.AddListener(BtnBlockRankClick);
        }

        private void BtnStackRankClick()
        {
            // The clip key is the enum name, matching how SoundManager keys its audio dictionary.
            WSingleton<EvriDor.Managers.SoundManager>.Instance.PlaySfx(EvriDor.Managers.SoundManager.AudioSourceType.UI, EvriDor.Managers.SoundManager.BrickMusic.btnMusic.ToString(), false);
            DataManager.rankID = Tools.Tools.mode_id;
            // Old rows go back to the pool before InitializeListItems clears the list and spawns
            // new ones.
            Recycle();
            imgRankChooseBg.transform.position = imgStackPos.position;
            chooseImage.overrideSprite = Resources.Load("Icons/list_game2", typeof(Sprite)) as Sprite;
            InitializeListItems();
            InitializePlayerRank();
        }

        private void BtnBlockRankClick()
        {
            WSingleton<EvriDor.Managers.SoundManager>.Instance.PlaySfx(EvriDor.Managers.SoundManager.AudioSourceType.UI, EvriDor.Managers.SoundManager.BrickMusic.btnMusic.ToString(), false);
            DataManager.rankID = blockRankId;
            Recycle();
            imgRankChooseBg.transform.position = imgBlockPos.position;
            chooseImage.overrideSprite = Resources.Load("Icons/list_game3", typeof(Sprite)) as Sprite;
            InitializeListItems();
            InitializePlayerRank();
        }

       
        void OnEnable()
        {
            LoadResources();
            InitializeListItems();
            InitializePlayerRank();
        }
   

        private void LoadResources()
        {
            // Only the sprites are loaded once. The prefab reference, row list and player row
            // script are set again on every enable.
            if (!isResLoaded)
            {
                for (int i = 0; i < rankListItemBgs.Length; i++)
                {
                    rankListItemBgs[i] = resManager.CreateSpriteObj("list_case1");
                }

                for (int i = 0; i < crownIcons.Length; i++)
                {
                    // This loads crown sprites 1 to 3 into indices 0 to 2.
                    crownIcons[i] = resManager.CreateSpriteObj("list_crown" + (i + 1));
                }

                defaultAvatars[0] = resManager.CreateSpriteObj("set_male");
                defaultAvatars[1] = resManager.CreateSpriteObj("set_female");
               

            }

            listItemPrefab = PathologicalGames.PoolManager.Pools[uiPoolName].prefabs["RankListItem"].gameObject;

            // A new list is made on each enable. The rows from the previous showing were despawned
            // in OnDisable.
            listItems = new List<GameObject>();

            playerRankScript = userRankWindow.GetComponent<RankListItem>();

            isResLoaded = true;
        }

        private void InitializeListItems()
        {

            listItems.Clear();

            List<GameRankUserInfo> weekRank = dataManager.WeekRankInfo; 

            Debug.Log("RankUI Debug2: Get weekRankInfos from DataManager, getRankInfo() used");
        
            if(weekRank == null ||  weekRank.Count == 0 )
            {
                // With no data, the board still shows minListItemNum blank rows, sized the same
                // way.
                FillEmptyRankList(minListItemNum);
                AdjustListSize();
                Debug.LogWarning("No week rank infos from BackEnd! Won't show actual rank info.");

                return;
            }

            for (int i = 0; i < weekRank.Count; i++)
            {
                GameObject item = PathologicalGames.PoolManager.Pools[uiPoolName].Spawn(listItemPrefab).gameObject;

                // SetParent keeps the world transform, so the local position, rotation and scale
                // are reset so reused rows do not keep earlier values.
                item.transform.SetParent(rankList);
                item.transform.localPosition = Vector3.zero;
                item.transform.localRotation = Quaternion.identity;
                item.transform.localScale = Vector3.one;
                item.name = "RankItem" + i;

                item.SetActive(true);

                RankListItem itemScript = item.GetComponent<RankListItem>();

                itemScript.SetBoxImage(rankListItemBgs[0]);

                int rankId = weekRank[i].rank_id;

                // Ranks 1 to 3 get a crown: rank 1 uses crownIcons[0] and rank 3 uses
                // crownIcons[2]. Higher ranks show their number.
                if (rankId > 3)
                {
                    itemScript.SetNumRank(rankId.ToString());
                    itemScript.EnableNumRank(true);
                    itemScript.EnableCrownRank(false);
                }
                else
                {
                    itemScript.SetCrownRank(crownIcons[rankId - 1]);
                    itemScript.EnableNumRank(false);
                    itemScript.EnableCrownRank(true);

                }

                int index = 0;
                try
                {
                    // If head_id is not a number, index stays 0. The index picks defaultAvatars,
                    // so "1" gives the second avatar and only 0 or 1 fit the array.
                    index = int.Parse(weekRank[i].head_id);
                }
                catch
                {

                }


                itemScript.SetUserAvatar(defaultAvatars[index]);
                itemScript.SetUserName(weekRank[i].user_name);
                itemScript.SetScore(weekRank[i].score);

                listItems.Add(item);
            }
            if (weekRank.Count < minListItemNum)
            {
                // Short boards are padded: 4 entries with a minimum of 6 add 2 blank rows.
                FillEmptyRankList(minListItemNum - weekRank.Count);
            }
            AdjustListSize();
        }

        private void FillEmptyRankList(int length)
        {
            for (int i = 0; i < length; i++)
            {
                //item prefab设置自生个name
                GameObject item = PathologicalGames.PoolManager.Pools[uiPoolName].Spawn(listItemPrefab).gameObject;

                item.transform.SetParent(rankList);
                item.transform.localPosition = Vector3.zero;
                item.transform.localRotation = Quaternion.identity;
                item.transform.localScale = Vector3.one;
                item.name = "RankItem_Empty" + i;

                RankListItem itemScript = item.GetComponent<RankListItem>();

                itemScript.SetBoxImage(rankListItemBgs[0]);
                itemScript.DisableAllInfo();

                listItems.Add(item);
            }
        }

        private void AdjustListSize()
        {
            float itemHeight = listItemPrefab.GetComponent<RectTransform>().rect.height;

            // The height is rows × (row height + spacing). Six rows of height 100 with spacing 15
            // give 690.
            rankList.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, listItems.Count * (itemHeight + listSpacing));
        }

        private void InitializePlayerRank()
        {

            // If no self info comes back, the user info held by DataManager is used.
            GameUserInfo info = LyGameRank.getSelfInfo("swjm");

            if (info == null)
            {
                info = dataManager.UserInfo;
                Debug.Log("Can't find userInfo! Will use GameLoader's initialized userInfo.");
            }

            int rankId = LyGameRank.getSelfRankId(DataManager.rankID, "week");

            // A rank of -1 means the player is not on this week's board, so a fixed label is shown
            // in place of a number.
            if (rankId != -1)
            {
                playerRankScript.SetNumRank(rankId.ToString());
            }else
            {
                playerRankScript.SetNumRank("未上榜");
            }
            

            Debug.Log("This UserName: " + info.user_name + " This head_id: " + info.head_id);

            int index = 0;
            try
            {
                index = int.Parse(info.head_id);
            }catch
            {

            }            
            playerRankScript.SetUserAvatar(defaultAvatars[index]);
            playerRankScript.SetUserName(info.user_name);
            // The score comes from the same board, keyed by DataManager.rankID and "week".
            playerRankScript.SetScore(LyGameRank.getSelfRankScore(DataManager.rankID, "week"));
        }

        private void OnDisable()
        {
            Recycle();
        }

        private void Recycle()
        {
            // Recycle does nothing when the list is empty or its first entry is null. Otherwise
            // each live row is returned under the pool's own transform.
            if (listItems.Count > 0 && listItems[0] != null)
            {
                for (int i = 0; i < listItems.Count; i++)
                {
                    if (listItems[i] != null)
                    {
                        PathologicalGames.PoolManager.Pools[uiPoolName].Despawn(listItems[i].transform, PathologicalGames.PoolManager.Pools[uiPoolName].transform);
                    }


                }
            }
        }

    }
}
