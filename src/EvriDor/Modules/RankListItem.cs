/*
 * Holds the widgets of one leaderboard row. RankUI fills the row through these setters, which also
 * make their widget visible, and blanks padding rows with DisableAllInfo.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EvriDor.Modules
{
    public class RankListItem : MonoBehaviour {

        public Image boxImage;
        public Image crownRank;
        public Text numRank;
        public Image avatar;
        public Image avatarFrame;
        public Text userName;
        public Text userScore;
        
        public void SetBoxImage(Sprite image)
        {
            boxImage.sprite = image;
        }

        public void SetCrownRank(Sprite crownSprite)
        {
            crownRank.sprite = crownSprite;
        }

        public void EnableCrownRank(bool enable)
        {
            crownRank.gameObject.SetActive(enable);
        }

        public void SetNumRank(string rankNum)
        {
            numRank.text = rankNum;
        }

        public void EnableNumRank(bool enable)
        {
            numRank.gameObject.SetActive(enable);
        }

        public void SetUserAvatar(Sprite avatarSprite)
        {
            avatar.sprite = avatarSprite;
            // Assigning an avatar shows the frame object. DisableAllInfo hides that frame again.
            avatarFrame.gameObject.SetActive(true);
        }

        public void SetUserName(string name)
        {
            userName.text = name;
            userName.gameObject.SetActive(true);
        }

        public void SetScore(string score)
        {
            userScore.text = score;
            userScore.gameObject.SetActive(true);
        }

        public void DisableAllInfo()
        {
            // Only the crown is checked for null. Every other widget must be assigned in the row
            // prefab.
            if (crownRank != null)
            {
                    crownRank.gameObject.SetActive(false);
            }
            numRank.gameObject.SetActive(false);
            avatarFrame.gameObject.SetActive(false);
            userName.gameObject.SetActive(false);
            userScore.gameObject.SetActive(false);
        }

    }
}
