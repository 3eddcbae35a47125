using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using EvriDor;
using EvriDor.Managers;
using StackingUp.Managers;
using Tools = EvriDor.Tools.Tools;

namespace StackingUp.Modules
{
    /// <summary>
    /// UI class used for Stack Addition of Stacking Up mode.
    /// The UI that will appear during and after the game is finished.
    /// Includes main UI element, PauseUI, GameOverUI .
    /// </summary>
    public class StackMainUI : MonoBehaviour
    {
        #region Properties

        public Button pauseButton;
        public Text diamondText;
        public Text scoreText;
        public Text guideText;
        public GameObject skinUnlock;
        public Image skinUnlockImage;
        /// <summary>
        /// Controller for background colour gradients.
        /// </summary>
        public BgGradientCtrl bgGradientCtrl;
        /// <summary>
        /// Level UI that will appear as a whole.
        /// </summary>
        public GameObject levelUI;
        /// <summary>
        /// UI of pause screen.
        /// </summary>
        public PauseUI pauseUI;
        /// <summary>
        /// UI of Game Over screen.
        /// </summary>
        public GameOverUI gameOverUI;
        public ReviveUI reviveUI;

        private GlobalManager globalManager;
        private StackGameController stackGameController;
        private GameController gameCtrl;
        private SoundManager soundManager;
        /// <summary>
        /// Check if pause button has been clicked.
        /// This is meant for the use of blocking input during pause to avoid miss Touch on boundary
        /// </summary>
        private bool isPauseButtonClicked;

        #endregion Properties

        #region UI

        void Start()
        {
            globalManager = WSingleton<GlobalManager>.Instance;
            stackGameController = WMonoSingleton<StackGameController>.Instance;
            gameCtrl = WSingleton<GameController>.Instance;
            soundManager = WSingleton<SoundManager>.Instance;
            UpdateDiamondNum();
        }


        /// <summary>
        /// Activate the UI of pause game.
        /// </summary>
        public void OnPause()
        {
            gameCtrl.OnPauseGame();
            pauseUI.gameObject.SetActive(true);
            lygame.LyAds.openAd("pause", delegate (bool isSuccess)
            {
                Debug.Log("Stack_pause openAd Invoked.");
                if (isSuccess)
                {
                    lygame.LyAnalytics.eventNum("stack_pause");
                }
            });
        }

        /// <summary>
        /// When the game restarts.
        /// </summary>
        public void ResetGame()
        {
            gameCtrl.OnGameEnd();
            scoreText.gameObject.SetActive(false);
            SetPauseButtonActive(false);
            if (stackGameController == null)
            {
                stackGameController = WMonoSingleton<StackGameController>.Instance;
            }
            stackGameController.BlowUpStacks();
            soundManager.PlaySfx(SoundManager.AudioSourceType.BgMusic, SoundManager.Clips_StackingUp.Restart.ToString(), false);
        }

        public void UpdateDiamondNum()
        {
            diamondText.text = "" + lygame.LyGameRank.getSelfGoods(Tools.mode_id,1001, 0);
        }

        /// <summary>
        /// Update the text under info panel.
        /// </summary>
        public void UpdateScore(string totalScore, string addScore)
        {
            if (!scoreText.gameObject.activeInHierarchy)
            {
                scoreText.gameObject.SetActive(true);
                scoreText.text = "0";
            }
            scoreText.text = totalScore;
            GameObject go = PathologicalGames.PoolManager.Pools["UIObjects"].Spawn(UIObjectType.AddScoreText.ToString(), levelUI.transform).gameObject;
            go.GetComponent<Text>().text = "+" + addScore;
            StartCoroutine(UIDespawnCoroutine(go.transform, .6f));
        }

        IEnumerator UIDespawnCoroutine(Transform target, float delay)
        {
            yield return new WaitForSeconds(delay);
            PathologicalGames.PoolManager.Pools["UIObjects"].Despawn(target);
        }

        public void EnableReviveUI(string revivePrize)
        {
            reviveUI.gameObject.SetActive(true);
            reviveUI.SetRevivePrize(revivePrize);
        }

        public void GameOver()
        {
            scoreText.gameObject.SetActive(false);
            guideText.gameObject.SetActive(false);
            gameOverUI.gameObject.SetActive(true);
        }

        #endregion UI



        #region Button Methods

        public bool IsPauseClicked()
        {
            return isPauseButtonClicked;
        }

        public void SetPauseButtonClicked(bool isClicked)
        {
            isPauseButtonClicked = isClicked;
        }

        public void SetPauseButtonActive(bool isActive)
        {
            pauseButton.gameObject.SetActive(isActive);
        }

        /// <summary>
        /// Enable/Disable the hint message for new player
        /// </summary>
        public void SetGuideTextActive(bool isActive)
        {
            guideText.gameObject.SetActive(isActive);
        }

        /// <summary>
        /// Display skin sprite obj and warning message that new skin has been unlocked!
        /// </summary>
        public void DisplaySkinUnlockUI(string skinID)
        {
            skinUnlockImage.sprite = WSingleton<ResourcesManager>.Instance.CreateSpriteObj("tip_" + skinID);
            Debug.Log("Displayed " + skinID + " unlocked.");
            StartCoroutine(DisplaySkinUnlockCoroutine());
        }

        IEnumerator DisplaySkinUnlockCoroutine()
        {
            skinUnlock.SetActive(true);
            yield return new WaitForSeconds(2f);
            skinUnlock.SetActive(false);
        }
        #endregion Button Methods
    }
}
