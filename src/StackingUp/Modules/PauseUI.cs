/*
 * Pause panel. Start caches the StackMainUI of UI_StackingUp and wires three buttons, each of
 * which plays the UI sound first. Resume tells GameController to resume and clears the
 * pause-button flag before hiding. Restart hides the panel, clears the flag and resets the game.
 * Main menu restores the time scale and loads MainScence.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using EvriDor;
using EvriDor.Managers;

namespace StackingUp.Modules
{
    /// <summary>
    /// 堆叠模式暂停界面
    /// </summary>
    public class PauseUI : MonoBehaviour
    {
        public Button resumeButton;
        public Button restartButton;
        public Button mainMenuButton;

        private StackMainUI stackMainUI;

        void Start()
        {
            // GameObject.Find only sees active objects, so UI_StackingUp must be active when this
            // Start runs; otherwise stackMainUI stays null and Resume and Restart throw.
            stackMainUI = GameObject.Find("UI_StackingUp").GetComponent<StackMainUI>();
            resumeButton.onClick.AddListener(ResumeClick);
            restartButton.onClick.AddListener(RestartClick);
            mainMenuButton.onClick.AddListener(MainMenuClick);
        }

        private void ResumeClick()
        {
            WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
            WSingleton<GameController>.Instance.OnResumeGame();
            stackMainUI.SetPauseButtonClicked(false);
            gameObject.SetActive(false);
        }

        private void RestartClick()
        {
            WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
            gameObject.SetActive(false);
            stackMainUI.SetPauseButtonClicked(false);
            stackMainUI.ResetGame();
        }

        private void MainMenuClick()
        {
            WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
            // Time.timeScale is global and survives scene loads, so it goes back to 1 before
            // leaving, whatever the pause set.
            Time.timeScale = 1;
            SceneManager.LoadScene("MainScence");
        }
    }
}
