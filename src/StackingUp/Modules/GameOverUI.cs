using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using EvriDor;
using EvriDor.Managers;

namespace StackingUp.Modules
{
    /// <summary>
    /// 堆叠模式结束界面
    /// </summary>
    public class GameOverUI : MonoBehaviour
    {
        public Button restartButton;
        public Button mainMenuButton;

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
