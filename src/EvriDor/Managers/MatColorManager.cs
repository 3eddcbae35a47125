/*
 * Drives the stack colour through chains of gradients taken from ColorData entries, and picks
 * background colours. ResetGradientData selects a starting entry and direction. Each ColorGradient
 * call then moves StackColor one segment toward the next colour in that entry's colorArray. When
 * the array is used up, NextGradientRange jumps to a random entry and reports this through
 * bgGradient. ResetGradientData must run before ColorGradient or SetBackgroundColor(false),
 * because those read currentColorData.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EvriDor.Managers
{
    public class MatColorManager : WSingleton<MatColorManager>
    {

        #region Variables

        #region Public
        //Readonly Variables (currently readonly)
        public Color BgTopColor { get; private set; }
        public Color BgBottomColor { get; private set; }
        public Color StackColor { get; private set; }

        #endregion

        #region Private

        //Readonly Variables
        private Color[] backgroundColors;
        /// <summary>
        /// The list comes from DataSetter in OnSingletonInit, or from SetColorDataList, and is
        /// indexed at random.
        /// </summary>
        private List<ColorData> colorDataList;

        private ColorData currentColorData;

        private Color startColor;
        private Color endColor;

        private int colorListIndex;
        private int colorArrayIndex;

        private int currentSegment;

        /// <summary>
        /// When true, GetColor reads colorArray from the end. With a length of 3, index 0 returns
        /// element 2.
        /// </summary>
        private bool reverseGradient;
        #endregion

        #endregion


        public MatColorManager() { }

 
        public override void OnSingletonInit()
        {
            base.OnSingletonInit();
            backgroundColors = WSingleton<DataSetter>.Instance.backgroundColors;
            // When isColorTesting is on, testColorDataList is used in place of the normal list.
            if (WSingleton<DataSetter>.Instance.isColorTesting)
            {              
                colorDataList = WSingleton<DataSetter>.Instance.testColorDataList;
            }
            else
            {
                colorDataList = WSingleton<DataSetter>.Instance.colorDataList;
            }

        }

        private Color GetColor(int index)
        {

            if (currentColorData != null)
            {
                if (!reverseGradient)
                {
                    return currentColorData.colorArray[index];
                }
                else
                {
                    return currentColorData.colorArray[currentColorData.colorArray.Length - 1 - index];
                }
            }
            else
            {
                Debug.LogWarning("Current ColorData not acquired(null)! Will return pure Black");
                return Color.clear;
            }
        }


        /// <summary>
        /// Set ColorDataList externally, reset the targetList reference
        /// </summary>
        /// <param name="targetList"></param>
        public void SetColorDataList(List<ColorData> targetList)
        {
            colorDataList = targetList;
        }

        public void ResetGradientData()
        {

            //If setBeginColorData is set, use the index value set in the inspector,
            //otherwise just randomly select one color combination

            if (WSingleton<DataSetter>.Instance.setBeginColorData)
            {
                colorListIndex = WSingleton<DataSetter>.Instance.beginColorListIndex;
            }
            else
            {
                // Without a preset index, any entry in the list can be picked. Random.Range with
                // ints excludes the upper bound.
                colorListIndex = Random.Range(0, colorDataList.Count);
            }

         
                // This is a coin flip with values 0 or 1 that decides whether this run walks the
                // colours backwards.
                int randomNum = Random.Range(0, 2);

                if (randomNum == 0)
                {
                    reverseGradient = false;
                
                }
                else
                {
                    reverseGradient = true;
                }

            currentColorData = colorDataList[colorListIndex];
            // The first gradient runs from colour 0 to colour 1, so colorArrayIndex starts at 1 to
            // mark the current end colour.
            startColor = GetColor(0);
            endColor = GetColor(1);
            StackColor = startColor;


            colorArrayIndex = 1;
            currentSegment = 0;
            Debug.Log("ColorDataList index: " + colorListIndex + " it's colorArray index: " + colorArrayIndex + " isReverse: "+reverseGradient);
        }

        public void SetBackgroundColor(bool isRandom)
        {
            if (isRandom)
            {
                int randomNum = Random.Range(0, backgroundColors.Length);
                BgTopColor = backgroundColors[randomNum];
                // The bottom colour is two entries past the top one, wrapping around. With 5
                // colours and a top index of 4, the bottom index is 1. With one or two colours,
                // top and bottom are the same entry.
                randomNum = (randomNum + 2) % backgroundColors.Length;
                BgBottomColor = backgroundColors[randomNum];
            }
            else
            {
                BgTopColor = currentColorData.bgTopColor;
                BgBottomColor = currentColorData.bgBottomColor;
            }
        }

        private void NextGradientRange(out bool bgGradient)
        {
            bgGradient = false;
            // When the end colour was the last in colorArray, the next target is colour 0 of a
            // newly picked entry. For a length-3 array, the ranges run 0→1 and 1→2, then from the
            // old colour 2 to the new entry's colour 0.
            if (colorArrayIndex >= currentColorData.colorArray.Length - 1)
            {
                colorArrayIndex = 0;

                colorListIndex = Random.Range(0, colorDataList.Count);

                int randomNum = Random.Range(0, 2);

                if (randomNum == 0)
                {
                    reverseGradient = false;
                }
                else
                {
                    reverseGradient = true;
                }
                currentColorData = colorDataList[colorListIndex];

                bgGradient = true;
            }
            else
            {
                colorArrayIndex++;
            }

            // Each range starts where the last one ended, so the colour never jumps.
            startColor = endColor;
            endColor = GetColor(colorArrayIndex);

            Debug.Log("ColorDataList index: " + colorListIndex + " it's colorArray index: " + colorArrayIndex + " isReverse: " + reverseGradient);
        }

        public void ColorGradient(out bool bgGradient)
        {
            bgGradient = false;
            currentSegment++;

            // The casts keep the division fractional. With gradientSegments = 4, calls give 0.25,
            // 0.5, 0.75 and then 1.
            float lerpT = (float)currentSegment / (float)currentColorData.gradientSegments;
            StackColor = Color.Lerp(startColor, endColor, lerpT);

            // At the end of a range the colour snaps exactly to endColor and the segment count
            // restarts, before the next range is set up.
            if (lerpT >= 1)
            {
                StackColor = endColor;
                currentSegment = 0;
                NextGradientRange(out bgGradient);
            }
        }
    }
}
