/*
 * Game-over panel for the stacking mode. Each time it is enabled, it fills the score and
 * best-score labels from StackGameController. Both buttons play the UI sound first. Restart then
 * hides the panel and calls ResetGame on the StackMainUI of the object named UI_StackingUp, while
 * Main menu loads the scene MainScence.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using EvriDor;
using EvriDor.Managers;
using StackingUp.Managers;

namespace StackingUp.Modules
{
    /// <summary>
    /// 堆叠模式结束界面
    /// </summary>
    public class GameOverUI : MonoBehaviour
    {
        public Button restartButton;
        public Button mainMenuButton;
        public Text scoreText;
        public Text highestScoreText;

        //打开时显示本局分数和最高分
        void OnEnable()
        {
            StackGameController gameController = WMonoSingleton<StackGameController>.Instance;
            int score = gameController.GetCurrentScore();
            int highestScore;
            // If LastHighestScore is not a number, highestScore stays 0.
            int.TryParse(gameController.LastHighestScore, out highestScore);
            scoreText.text = score + "";
            // Taking the max shows a new record at once: a score of 120 over a stored 95 displays
            // 120.
            highestScoreText.text = string.Format("历史最高分 {0}", Mathf.Max(score, highestScore));
        }

        void Start()
        {
            restartButton.onClick.AddListener(RestartClick);
            mainMenuButton.onClick.AddListener(MainMenuClick);
        }

        private void RestartClick()
        {
            WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
            gameObject.SetActive(false);
            GameObject.Find("UI_StackingUp").GetComponent<StackMainUI>().ResetGame();
        }

        private void MainMenuClick()
        {
            WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
            SceneManager.LoadScene("MainScence");
        }
    }
}
