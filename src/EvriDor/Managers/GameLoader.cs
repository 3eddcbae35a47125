/*
 * Boot component. Once the SDK signature check passes, it initializes the SDK, shows the splash
 * ad, hooks an ad to app re-awakening, sets the frame-rate policy, starts fetching the weekly rank
 * boards, and loads the main scene while keeping itself alive. If the check fails, only a toast is
 * shown and nothing else starts. Failed rank fetches are retried after 60 seconds behind a shared
 * guard flag.
 */
using lygame;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;



namespace EvriDor.Managers
{
    /// <summary>
    /// 负责处理所给平台更新所需加载的数据与资源
    /// </summary>
    public class GameLoader : MonoBehaviour, IMsgReceiver, IMsgSender
    {
        GlobalManager globalManager;
        bool isRankRetrying;    // 两个榜单失败时只等一次重试
        // Use this for initialization
        void Start()
        {

            // All setup depends on this check; an invalid signature leaves the SDK, ads and scene
            // load untouched.
            if (LyGames.checkSignature())
            {
                Debug.Log("Check Signature: Valid");
                Init();
            }
            else
            {
                LyGames.showToast("签名无效");
            }
        }


        /// <summary>
        /// 初始化函数
        /// </summary>
        private void Init()
        {
            // SDK init comes first because the analytics, ad and rank calls that follow go through
            // it.
            SdkLoader.init();
            LyAnalytics.eventNum("game_start");

            globalManager = GlobalManager.Instance;

            // 播放开屏广告，并且注册加载成功回调
            globalManager.gameCtrl.OnNormal(GameController.GamePlayMode.Universal);
            // The game is put into the Normal state just before the splash ad opens; the callback
            // only counts a successful showing.
            LyAds.openAd("splash", delegate (bool isSuccess)
            {
                if (isSuccess)
                {
                    LyAnalytics.eventNum("count_splash");
                }
            });

			// 设置唤醒事件监听器
			LyGames.setOnAwakenListener(() =>
			{
                OpenAdResultCallback openAdCall = delegate (bool isSuccess)
                {
                    if (isSuccess)
                    {
                        LyAnalytics.eventNum("count_awaken");
                    }
                };
                // Registered once and fired by the SDK each time the app is brought back, opening
                // the "awaken" ad position.
                LyAds.openAd("awaken", openAdCall);
            });
            // With vSync off, a target of -1 leaves the frame rate at the platform default.
            QualitySettings.vSyncCount = 0;
            Application.targetFrameRate = -1;


            InitRank();

            // Must precede LoadScene so this object, and the retry coroutine it may run, survive
            // the scene change.
            DontDestroyOnLoad(gameObject);
            SceneManager.LoadScene("MainScence");

        }

        private void InitRank()
        {

            // Default guest profile used by the SDK until a real one exists. Random is
            // UnityEngine's, so the integer suffix is 1000 to 9998.
            GameUserInfo userInfo = new GameUserInfo
            {
                user_name = "游客" + Random.Range(1000, 9999),
                sex = 0,
                head_id = 0 + string.Empty
            };
            LyGameRank.setDefaultUserInfo(EvriDor.Tools.Tools.mode_id, userInfo);
            // Starting stock is 50 of goods 1001 (the diamond id used elsewhere) and 0 of goods
            // 1002.
            LyGameRank.setDefaultGoodsNum(EvriDor.Tools.Tools.mode_id, 1001, 50);
            LyGameRank.setDefaultGoodsNum(EvriDor.Tools.Tools.mode_id, 1002, 0);

            // Both boards are requested independently, and a failure of either one calls the same
            // delayed retry.
            LyGameRank.updateRankInfo(EvriDor.Tools.Tools.mode_id, "week", delegate (int retcode)
            {
                Debug.Log("UpdateRankInfo retCode: " + retcode);
                if (retcode == 0)
                {
                    // 游戏可以开始
                }
                else
                {
                    // 游戏联网失败，重试或者退出
                    StartCoroutine(UpdateRankInfoDelay());
                }
            });
            LyGameRank.updateRankInfo("sdels", "week", delegate (int retcode)
            {
                Debug.Log("UpdateRankInfo retCode: " + retcode);
                if (retcode == 0)
                {
                    // 游戏可以开始
                }
                else
                {
                    // 游戏联网失败，重试或者退出
                    StartCoroutine(UpdateRankInfoDelay());
                }
            });
        }

        IEnumerator UpdateRankInfoDelay()
        {
            // If one failure has already started a wait, a second failure returns here, so one
            // retry covers both boards.
            if (isRankRetrying)
            {
                yield break;
            }
            isRankRetrying = true;
            // After 60 seconds the flag is cleared before InitRank, so failures in that new
            // attempt can schedule another retry.
            yield return new WaitForSeconds(60);
            isRankRetrying = false;
            InitRank();
        }

        private void ReloadData()
        {
        }


    }
}
