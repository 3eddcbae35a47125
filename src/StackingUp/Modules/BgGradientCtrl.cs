/*
 * Drives an Image's colour toward target top and bottom colours. ChangeColor records the current
 * colours as the start and arms a timed blend, and Update then lerps toward the targets each frame
 * until the fraction reaches 1. SetColor applies colours at once and cancels any running blend.
 * Only the top colour reaches the Image; the bottom colour is just stored.
 */
using UnityEngine;
using UnityEngine.UI;

namespace StackingUp.Modules
{
    /// <summary>
    /// 背景图渐变色控制
    /// </summary>
    public class BgGradientCtrl : MonoBehaviour
    {
        public Color topColor;
        public Color bottomColor;

        private Color startTopColor;
        private Color startBottomColor;
        private Color targetTopColor;
        private Color targetBottomColor;
        private float gradientTime;
        private float passedTime;
        private bool isGradientUpdating;

        void Update()
        {
            if (isGradientUpdating)
            {
                // Time.deltaTime is scaled, so a blend halts while Time.timeScale is 0.
                passedTime += Time.deltaTime;
                // On the last frame t passes 1; Color.Lerp clamps it, so the colours land exactly
                // on the targets. For example, the default 2 seconds at 60 fps finish after about
                // 120 frames.
                float t = passedTime / gradientTime;
                ApplyColor(Color.Lerp(startTopColor, targetTopColor, t), Color.Lerp(startBottomColor, targetBottomColor, t));
                isGradientUpdating = t < 1f;
            }
        }

        public void SetColor(Color top, Color bottom)
        {
            isGradientUpdating = false;
            ApplyColor(top, bottom);
        }

        public void ChangeColor(Color top, Color bottom)
        {
            ChangeColor(top, bottom, 2.0f);
        }

        //time为渐变时长，数值越小渐变越快
        public void ChangeColor(Color top, Color bottom, float time)
        {
            // Starting from the current fields means a ChangeColor made mid-blend continues from
            // wherever the colours are now.
            startTopColor = topColor;
            startBottomColor = bottomColor;
            targetTopColor = top;
            targetBottomColor = bottom;
            gradientTime = time;
            passedTime = 0f;
            isGradientUpdating = true;
        }

        public bool GetGradientUpdateStatus()
        {
            return isGradientUpdating;
        }

        private void ApplyColor(Color top, Color bottom)
        {
            topColor = top;
            bottomColor = bottom;
            GetComponent<Image>().color = top;
        }
    }
}
