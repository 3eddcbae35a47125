/*
 * Tracks the game state and Time.timeScale together. Each state change sets both, so Pause freezes
 * Time.deltaTime-driven motion while the other states run at normal speed. Restart also opens a
 * banner ad whose kind depends on GlobalManager.IsClassical. Exit goes through the SDK's confirm
 * dialog before quitting.
 */
using lygame;
using System;
using UnityEngine;
using Tools = EvriDor.Tools.Tools;

namespace EvriDor.Managers
{
    /// <summary>
    /// Singleton class GameController. Responsible for controlling the status of the game.
    /// </summary>
    public class GameController : WSingleton<GameController>
    {
        /// <summary>
        /// Total game states.
        /// </summary>
        public enum GameState
        {
            /// <summary>
            /// Player not throwing for the first touch.
            /// </summary>
            Normal = 0,
            /// <summary>
            /// Player has emitted the dummy
            /// </summary>
            Playing = 1,
            /// <summary>
            /// Game paused
            /// </summary>
            Pause = 2,
            /// <summary>
            /// DummyBlocks has flipped over 150 degrees
            /// </summary>
            End = 3,
            /// <summary>
            /// 游戏退出
            /// </summary>
            Exit = 4
        }

        /// <summary>
        /// Passed to OnPlayGame and OnNormal, but neither uses it; ResourcesManager receives it
        /// when creating a camera.
        /// </summary>
        public enum GamePlayMode
        {
            Universal,
            StackingUp
        }

        /// <summary>
        /// End Game Type
        /// </summary>
        public enum EndGameType
        {
            Normal,
            Win,
            Fail
        }

        private GlobalManager glbMgr;
        private GameState curGameState;


        /// <summary>
        /// Read-only from outside; it changes only through the On... methods below.
        /// </summary>
        public GameState CurGameState
        {
            get
            {
                return curGameState;
            }

        }

        private GameController()
        { }

        private void Update()
        {
            // On Android, KeyCode.Escape is the back key, which opens the exit confirmation
            // instead of quitting directly.
            if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
            {
                OnGameExit();
            }
        }

        public override void OnSingletonInit()
        {
            base.OnSingletonInit();
            glbMgr = GlobalManager.Instance;
        }
        public void OnPauseGame()
        {
            // A scale of 0 stops physics and makes Time.deltaTime zero, so frame-scaled movement
            // halts until OnResumeGame restores 1.
            Time.timeScale = 0;
            curGameState = GameState.Pause;
        }

        public void OnResumeGame()
        {
            Time.timeScale = 1;
            curGameState = GameState.Playing;
        }

        /// <summary>
        /// Starts play at normal speed; the mode argument has no effect here.
        /// </summary>
        public void OnPlayGame(GamePlayMode mode)
        {
            Time.timeScale = 1;
            curGameState = GameState.Playing;
        }

        public void OnRestartGame()
        {
            // Classic mode gets the "banner" position and the other mode "long_banner". Each
            // counts an analytics event only when the ad opened successfully.
            if (glbMgr.IsClassical)
            {

                LyAds.openAd("banner", delegate (bool isSuccess)
                {
                    if (isSuccess)
                    {
                        lygame.LyAnalytics.eventNum("count_banner");

                    }
                });
            }
            else
            {
                LyAds.openAd("long_banner", delegate (bool isSuccess)
                {
                    if (isSuccess)
                    {
                        lygame.LyAnalytics.eventNum("count_long_banner");

                    }
                });
            }
            Time.timeScale = 1;
            curGameState = GameState.Playing;
        }

        public void OnNormal(GamePlayMode mode)
        {
            Time.timeScale = 1;
            curGameState = GameState.Normal;
        }

        public void OnGameEnd()
        {
            // Time keeps running after the game ends, unlike pause.
            Time.timeScale = 1;
            curGameState = GameState.End;


        }

        public void OnGameExit()
        {

            // Quits only if the player confirms in the SDK dialog; declining leaves the state
            // unchanged.
            LyGames.openExitGame(delegate (bool isConfirmExit)
            {
                if (isConfirmExit)
                {
                    Application.Quit();

                }

            });
        }

    }
}
