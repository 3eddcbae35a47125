/*
 * Acts as the central point for a stack-building game: it caches the data, resources,
 * game-controller and sound manager instances, holds per-session flags and scores, and keeps best
 * scores in PlayerPrefs. OnSingletonInit fills the manager references and restores the stored best
 * scores. InitializeUI relies on the cached ResourcesManager, so it must run after that. Setting a
 * current score also feeds the matching best-score property, so the best value can only rise.
 */
using UnityEngine;
using EvriDor.Modules;
using StackingUp.Modules;
using EvriDor.Tools;

namespace EvriDor.Managers
{
    public class GlobalManager : WSingleton<GlobalManager>
    {

        //Readonly variables
        public ResourcesManager resManager;
        public DataManager dataManager;
        public GameController gameCtrl;
        public SoundManager soundManager;


        //UIs' readonly variables
        public StackMainUI stackMainUI;
        private GameObject ui_StackingUp;

        //Set during the gameplay
        private int playerScore;
        private bool isCameraFollowing = true;
        private bool isPlayerInvincible;
        private int playerHighestScore;

        private int playerIniScore;
        private int playerIniHighScr;
        private float playerBeyondNum;

        private bool isMusicPlay = true;
        private bool isSoundPlay = true;
        private bool isClassical = true;
        private float playerIniTime;


        private GlobalManager() { }


        public int PlayerScore
        {
            get { return playerScore; }
            set
            {
                playerScore = value;

                // Every score passes through the best-score setter. For example, with a best of
                // 50, a score of 30 leaves it at 50 and a score of 70 raises it to 70.
                PlayerHighestScore = value;
            }
        }

        public bool IsCameraFollowing
        {
            get { return isCameraFollowing; }
            set { isCameraFollowing = value; }
        }

        public bool IsPlayerInvincible
        {
            get { return isPlayerInvincible; }
            set { isPlayerInvincible = value; }
        }

        public int PlayerHighestScore
        {
            get { return playerHighestScore; }
            set
            {
                if (value > playerHighestScore)
                {
                    playerHighestScore = value;
                }
                // The best score is written to PlayerPrefs on every set, even when it did not
                // change.
                PlayerPrefs.SetInt("playerHighestScore", playerHighestScore);
            }
        }

     
        public float PlayerBeyondNum
        {
            get { return playerBeyondNum; }
            set
            {
                playerBeyondNum = value;
            }
        }

        public bool IsMusicPlay
        {
            get
            {
                // When the "IsMusic" key exists, its stored value overrides the field: 1 reads as
                // true and any other number as false. Without the key, the field's value is
                // returned, which starts as true. The setter only changes the field, so while the
                // key exists a set value is replaced on the next read. IsSoundPlay follows the
                // same rule with "IsSound".
                if (PlayerPrefs.HasKey("IsMusic"))
                {
                    isMusicPlay = (PlayerPrefs.GetInt("IsMusic") == 1 ? true : false);

                }
                return isMusicPlay;
            }

            set
            {
                isMusicPlay = value;
            }

        }

        public bool IsSoundPlay
        {

            get
            {
                if (PlayerPrefs.HasKey("IsSound"))
                {
                    isSoundPlay = (PlayerPrefs.GetInt("IsSound") == 1 ? true : false);

                }
                return isSoundPlay;

            }
            set
            {
                isSoundPlay = value;

            }
        }

        public bool IsClassical
        {
            get { return isClassical; }
            set { isClassical = value; }
        }

        public int PlayerIniScore
        {
            get { return playerIniScore; }
            set
            {
                playerIniScore = value;
                // This mirrors PlayerScore: the value is also offered as a new best.
                PlayerIniHighScr = value;
            }
        }

        public int PlayerIniHighScr
        {
            get { return playerIniHighScr; }
            set
            {
                // Unlike PlayerHighestScore, this best is saved to PlayerPrefs only when it
                // actually rises.
                if (value > playerIniHighScr)
                {
                    playerIniHighScr = value;
                    PlayerPrefs.SetInt("PlayerIniHighScr", PlayerIniHighScr);
                }
            }
        }

        public float PlayerIniTime
        {
            get { return playerIniTime; }
            set { playerIniTime = value; }
        }


        public override void OnSingletonInit()
        {
            base.OnSingletonInit();
            dataManager = WSingleton<DataManager>.Instance;         
            resManager = WSingleton<ResourcesManager>.Instance;
            gameCtrl = WSingleton<GameController>.Instance;
            soundManager = WSingleton<SoundManager>.Instance;

            //Set highestScore
            if (PlayerPrefs.HasKey("playerHighestScore"))
            {
                // Stored bests are written to the fields directly, so loading them does not
                // trigger a PlayerPrefs write.
                playerHighestScore = PlayerPrefs.GetInt("playerHighestScore");
            }

            if (PlayerPrefs.HasKey("PlayerIniHighScr"))
            {
                playerIniHighScr = PlayerPrefs.GetInt("PlayerIniHighScr");
            }
        }

        public void InitializeUI()
        {
            // CreateUI returns only the prefab asset, so it is instantiated here. The StackMainUI
            // component is taken from the new copy.
            ui_StackingUp = Instantiate(resManager.CreateUI("UI_StackingUp", GameController.GamePlayMode.StackingUp));
            stackMainUI = ui_StackingUp.GetComponent<StackMainUI>();
        }
    }
}
