/*
 * Keeps the game's saved state. On singleton init it loads a Data object from GameData.json in the
 * persistent data path, patches it for older saves in CheckGameData, and writes it straight back.
 * Level progress is kept in PlayerPrefs. User info, rank lists and ad placement settings are
 * fetched from the lygame SDK on every property read rather than cached. The ad settings are
 * expanded into level lists, and IsAdsCanShow searches those lists for the current level. The
 * parameterless SaveByJson depends on OnSingletonInit having set both the file path and GameData.
 */
using System.Collections.Generic;
using LitJson;
using System.IO;
using UnityEngine;
using lygame;

namespace EvriDor.Managers
{
    using Tools = EvriDor.Tools.Tools;
    /// <summary>
    /// Singleton for data operations.
    /// </summary>
    public class DataManager : WSingleton<DataManager>, IMsgReceiver
    {
        /// <summary>
        /// Set in OnSingletonInit; the parameterless SaveByJson writes to this path.
        /// </summary>
        private static string defaultJsonPath;
        /// <summary>
        /// A fresh Data whose field values act as the defaults CheckGameData copies into older
        /// saves.
        /// </summary>
        private static Data defaultGameData;

        /// <summary>
        /// 当前背景文件
        /// </summary>
        public string CurrentBgFiles { get; set; }

        public int CurrentComboBlockCount { get; set; }
        public int CurrentBlockCount { get; set; }
        public int CurrentIniBlockCount { get; set; }
        public int CurrentIniComboCount { get; set; }
        public int CurrentFloorAmount { get; set; }

        private GameUserInfo userInfo;
        public GameUserInfo UserInfo
        {
            // Each read replaces the cached userInfo with the SDK's current self info, so a value
            // assigned through the setter is not what the next read returns.
            get
            {
                userInfo = LyGameRank.getSelfInfo(Tools.mode_id);
                return userInfo;
            }
            set
            {
                userInfo = value;
                // The submit runs asynchronously; the callback treats retcode 0 as success and
                // anything else as a network error shown to the player as a toast.
                LyGameRank.submitUserInfo(Tools.mode_id, userInfo, (retcode) =>
                {
                    if (retcode == 0)
                    {
                        // Key 1001 in goodses is the same goods id as DiamondIndex.DI_RESURGENCE.
                        Debug.Log("submit USER INFO SUCCESS\nUserInfo: User_id: " + userInfo.user_id + " User_name: " + userInfo.user_name + " Sex: " + userInfo.sex +
                            " Head_id: " + userInfo.head_id + " Score: " + userInfo.score + " Score_week: " + userInfo.score_week + " Diamonds: " + userInfo.goodses[1001]);
                    }
                    else
                    {
                        LyGames.showToast("网络错误，请检查网络");
                    }
                });
            }
        }



        public Data GameData { get; set; }

        /// <summary>
        /// Current skin id that is chosen.
        /// </summary>
        public string CurrentSkinID { get; set; }


        /// <summary>
        /// 广告展示级别选项
        /// </summary>
        public int AdsFailStartLevel
        {
            get
            {
                // The SDK is queried with the AdsType name as the position key and falls back to 1
                // when no "startLevel" parameter is set.
                adsFailStartLevel = LyAds.getAdPositionParamInt(DataManager.AdsType.level_fail.ToString(), "startLevel", 1);
                Debug.Log("========AdsFailStartLevel========" + adsFailInterLevel);
                return adsFailStartLevel;
            }
        }
        public int AdsFailInterLevel
        {
            get
            {
                // Falls back to 0 when the SDK has no "intervalLevel" for the level_fail position.
                adsFailInterLevel = LyAds.getAdPositionParamInt(DataManager.AdsType.level_fail.ToString(), "intervalLevel", 0);
                return adsFailInterLevel;
            }
        }
        public int AdsWinStartLevel
        {
            get
            {
                adsWinStartLevel = LyAds.getAdPositionParamInt(DataManager.AdsType.level_win.ToString(), "startLevel", 1);
                return adsWinStartLevel;
            }
        }
        public int AdsWinInterLevel
        {
            get
            {
                adsWinInterLevel = LyAds.getAdPositionParamInt(DataManager.AdsType.level_win.ToString(), "intervalLevel", 0);
                return adsWinInterLevel;
            }
        }
        public int AdsPauseStartLevel
        {
            get
            {
                adsPauseStartLevel = LyAds.getAdPositionParamInt(DataManager.AdsType.pause.ToString(), "startLevel", 1);
                return adsPauseStartLevel;
            }
        }
        public int AdsPauseInterLevel
        {
            get
            {
                adsPauseInterLevel = LyAds.getAdPositionParamInt(DataManager.AdsType.pause.ToString(), "intervalLevel", 0);
                return adsPauseInterLevel;
            }
        }
        
        /// <summary>
        /// 广告展示数组
        /// </summary>
        public List<int> FailAdsShowArr
        {
            get
            {
                // Appends start, start+interval, … while the value stays below GetLevelAmount().
                // For example, start 3, interval 5 and a level amount of 20 add 3, 8, 13, 18.
                // Because GetLevelAmount() returns 0, nothing is added for any start level of 0 or
                // above.
                for (int i = AdsFailStartLevel; i < GetLevelAmount(); i += AdsFailInterLevel)
                {
                    failAdsShowArr.Add(i);
                }
                return failAdsShowArr;
            }
        }
        public List<int> WinAdsShowArr
        {
            get
            {
                for (int i = AdsWinStartLevel; i < GetLevelAmount(); i += AdsWinInterLevel)
                {
                    winAdsShowArr.Add(i);
                }
                return winAdsShowArr;
            }
        }
        public List<int> PauseAdsShowArr
        {
            get
            {
                for (int i = AdsPauseStartLevel; i < GetLevelAmount(); i += AdsPauseInterLevel)
                {
                    pauseAdsShowArr.Add(i);
                }
                return pauseAdsShowArr;
            }
        }
        /// <summary>
        /// Maps the ad position to its start level, interval and level list. Any value outside the
        /// three cases yields false.
        /// </summary>
        public bool IsAdsCanShow(AdsType adsType)
        {
            bool isRight = false;
            switch (adsType)
            {
                case AdsType.level_fail:
                    isRight = IsAdsShow(AdsFailStartLevel, AdsFailInterLevel, FailAdsShowArr);
                    break;
                case AdsType.level_win:
                    isRight = IsAdsShow(AdsWinStartLevel, AdsWinInterLevel, WinAdsShowArr);
                    break;
                case AdsType.pause:
                    isRight = IsAdsShow(AdsPauseStartLevel, AdsPauseInterLevel, PauseAdsShowArr);
                    break;
                default:
                    break;
            }
            return isRight;
        }

        private bool IsAdsShow(int startLevel, int interLevel, List<int> arr)
        {
            // True only when the current level has reached startLevel and also appears in the
            // precomputed list. For example, level 8 with start 3 and list {3, 8, 13} returns
            // true.
            if (CurrentLevelID >= startLevel)
            {
                for (int i = 0; i < arr.Count; i++)
                {
                    if (arr[i] == CurrentLevelID)
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        private List<int> failAdsShowArr = new List<int>();
        private List<int> winAdsShowArr = new List<int>();
        private List<int> pauseAdsShowArr = new List<int>();
        private int adsFailStartLevel;
        private int adsFailInterLevel;
        private int adsWinStartLevel;
        private int adsWinInterLevel;
        private int adsPauseStartLevel;
        private int adsPauseInterLevel;
        /// <summary>
        /// 广告级别选项枚举
        /// </summary>
        public enum AdsType
        {
            level_fail,
            level_win,
            pause
        }

        // 钻石的商品id
        public enum DiamondIndex
        {
            DI_RESURGENCE = 1001
        }



        /// <summary>
        /// Backed by the PlayerPrefs key "HighestLevel"; it reads as 1 until a value has been
        /// stored.
        /// </summary>
        public int CurrentLevelID
        {
            get
            {
                if (PlayerPrefs.HasKey("HighestLevel"))
                {
                    return PlayerPrefs.GetInt("HighestLevel");
                }
                return 1;
            }
            set
            {
                PlayerPrefs.SetInt("HighestLevel", value);
            }
        }

        private int highestScore_Stack;
        public int HighestScore_Stack
        {
            get
            {
                // Prefers the server score from UserInfo, which fetches from the SDK on each
                // access, and falls back to the locally saved score when there is no info or the
                // score string is empty.
                if (UserInfo == null || string.IsNullOrEmpty(UserInfo.score))
                {
                    return GameData.highestScore_Stack;
                }
                else
                {
                    return int.Parse(UserInfo.score);
                }
            }
            set
            {
                // Only raises the saved best. A lower or equal value is ignored, and nothing is
                // written to disk here.
                if (value > GameData.highestScore_Stack)
                {
                    highestScore_Stack = value;
                    GameData.highestScore_Stack = highestScore_Stack;
                }
            }
        }

        /// <summary>
        /// Static, so it takes Tools.mode_id when the class is first initialized.
        /// </summary>
        public static string rankID = Tools.mode_id;
        private List<GameRankUserInfo> rankUserInfos;
        public List<GameRankUserInfo> WeekRankInfo
        {
            get
            {
                // Re-fetches the weekly board on every read; the result may be null, and only a
                // non-null list is logged.
                rankUserInfos = LyGameRank.getRankInfo(rankID, "week");
                if (rankUserInfos != null)
                {
                    Debug.Log("Acquired RankInfo's length: " + rankUserInfos.Count);
                }
                return rankUserInfos;
            }

        }

        #region UnityEvent Methods


        public override void OnSingletonInit()
        {
            base.OnSingletonInit();

            defaultGameData = new Data();
            // Must be set before LoadByJson and CheckGameData run, because CheckGameData ends by
            // saving to this path.
            defaultJsonPath = Application.persistentDataPath + "/GameData.json";
            Debug.Log("GameData.json path: "+ defaultJsonPath);

            // A missing file yields a new Data, so GameData is never null after init unless the
            // file holds JSON that maps to null.
            GameData = LoadByJson(defaultJsonPath);
            CheckGameData();
        }

        /// <summary>
        /// Builds 100 entries with random rank, four-digit id, name, head id and score, and
        /// overwrites the cached list. The next read of WeekRankInfo replaces it again with SDK
        /// data.
        /// </summary>
        private void GenerateFakeRankInfo()
        {
            List<GameRankUserInfo> fakeRankInfo = new List<GameRankUserInfo>();
            for (int i = 0; i < 100; i++)
            {
                GameRankUserInfo content = new GameRankUserInfo();
                content.rank_id = Random.Range(1, 101);
                content.user_id = Random.Range(1000, 9999).ToString();
                content.user_name = "游客" + content.user_id;
                content.head_id = Random.Range(0, 2).ToString();
                content.score = Random.Range(100, 1000).ToString();
                fakeRankInfo.Add(content);
            }
            rankUserInfos = fakeRankInfo;
        }

        #endregion UnityEvent Methods

        /// <summary>
        /// Set level id to the highest.
        /// </summary>
        public void SetLevelID(int levelID)
        {
            CurrentLevelID = levelID;
        }

        public int GetLevelAmount()
        {
            return 0;
        }

        #region

        /// <summary>
        /// Save the current game data by json.
        /// </summary>
        public static void SaveByJson()
        {
            // Serializes the singleton's current GameData with LitJson and overwrites the whole
            // file.
            string jsonData = JsonMapper.ToJson(DataManager.Instance.GameData);
            StreamWriter sw = new StreamWriter(defaultJsonPath);
            sw.Write(jsonData);
            sw.Close();
        }

        /// <summary>
        /// Save the given json data to specific path.
        /// </summary>
        public static void SaveByJson(Data jsonData, string path)
        {
            // Same as the parameterless overload, but for any Data object and path.
            string infoJsonStr = JsonMapper.ToJson(jsonData);
            StreamWriter sw = new StreamWriter(path);
            sw.Write(infoJsonStr);
            sw.Close();
        }

        /// <summary>
        /// Load the game data from the json file at the given path.
        /// </summary>
        private Data LoadByJson(string path)
        {
            // An existing file is deserialized whole with LitJson; fields absent from the JSON
            // keep whatever Data's constructor gives them.
            if (File.Exists(path))
            {
                StreamReader sr = new StreamReader(path);
                string jsonData = sr.ReadToEnd();
                sr.Close();
                return JsonMapper.ToObject<Data>(jsonData);
            }
            else
            {
                return new Data();
            }
        }

        /// <summary>
        /// Check the save status.
        /// </summary>
        private void CheckGameData()
        {
            defaultGameData = new Data();
            // A null skin id marks a save written before skins existed, so the default id is
            // taken.
            if (GameData.currentSkinID == null)
            {
                GameData.currentSkinID = defaultGameData.currentSkinID;
                Debug.Log("Old GameData.json detected. Initialing currentSkinID");

            }
            // An empty unlock table is replaced wholesale by the default table, including whatever
            // unlock states the defaults hold.
            if (GameData.skinUnlockDict.Keys.Count == 0)
            {
                GameData.skinUnlockDict = defaultGameData.skinUnlockDict;
                Debug.Log("Old GameData.json detected. Initialing skinUnlockDict");


            }
            else if (GameData.skinUnlockDict.Keys.Count < defaultGameData.skinUnlockDict.Keys.Count)
            {
                // When the save has fewer skins than the defaults, each missing key is added as
                // locked (false), whatever the default value is. Existing entries keep their saved
                // state.
                string[] keysNames = new string[defaultGameData.skinUnlockDict.Count];
                defaultGameData.skinUnlockDict.Keys.CopyTo(keysNames, 0);
                for (int i = 0; i < defaultGameData.skinUnlockDict.Count; i++)
                {
                    if (!GameData.skinUnlockDict.ContainsKey(keysNames[i]))
                    {
                        GameData.skinUnlockDict.Add(keysNames[i], false);
                    }
                }
            }
            // The level cap is forced to 80 on every start, whatever the save contains.
            GameData.MaxLv = 80;

            // Writes the patched data back immediately, so an older file is upgraded on first
            // launch.
            SaveByJson();
        }



        #endregion

    }
}
