/*
 * Describes one skin: its color sets, whether layers use UV-clipped colors, and whether the
 * background uses a gradient or two fixed colors. It also holds the rule, text and value needed to
 * unlock the skin.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 皮肤数据
/// </summary>
[System.Serializable]
public class SkinData
{
    //皮肤解锁类型，0：历史最高分解锁，1：评论或历史最高分解锁
    public enum SkinUnlockType
    {
        HighestScore,
        HighestScoreOrCommentUnlock,
    }

    public string skinID;                       //皮肤ID

    public bool clipUV;                         //层块是否使用UV剪切多种色彩

    public bool isBgGradient;                   //背景色是否使用渐变，关闭背景色渐变后，使用fixedBgTopColor和fixedBgBottomColor这两个固定的颜色
    public Color fixedBgTopColor;               //固定的背景图顶部颜色
    public Color fixedBgBottomColor;            //固定的背景图底部颜色

    public List<ColorData> colorDataList;       //颜色数据列表，拥有多套色度数组（层块材质色度、背景图顶部和底部色度）

    public SkinUnlockType skinUnlockType;       //皮肤解锁类型
    public string unlockConditionText;          //解锁条件文本
    public int unlockConditionValue;            //解锁条件数值
}
