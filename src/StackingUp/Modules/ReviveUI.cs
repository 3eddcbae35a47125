/*
 * Revive prompt. SetRevivePrize writes the caller's text into the price label. Both buttons play
 * the UI sound. Revive calls StackGameController.Revive and then hides the panel; Give up hides
 * the panel first and then calls GameOver.
 */
using UnityEngine;
using UnityEngine.UI;
using EvriDor;
using EvriDor.Managers;
using StackingUp.Managers;

namespace StackingUp.Modules
{
    /// <summary>
    /// 堆叠模式复活界面
    /// </summary>
    public class ReviveUI : MonoBehaviour
    {
        public Button reviveButton;
        public Button giveUpButton;
        public Text prizeText;

        void Start()
        {
            // Listeners are added in Start, which runs only once the panel is first active, and
            // only once per component.
            reviveButton.onClick.AddListener(ReviveClick);
            giveUpButton.onClick.AddListener(GiveUpClick);
        }

        //显示复活所需钻石数
        public void SetRevivePrize(string prize)
        {
            prizeText.text = prize;
        }

        private void ReviveClick()
        {
            WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
            WMonoSingleton<StackGameController>.Instance.Revive();
            gameObject.SetActive(false);
        }

        private void GiveUpClick()
        {
            WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
            gameObject.SetActive(false);
            WMonoSingleton<StackGameController>.Instance.GameOver();
        }
    }
}
