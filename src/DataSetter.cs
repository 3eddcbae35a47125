/*
 * Holds fixed tuning data as public fields of a WSingleton component, so the first read of
 * DataSetter.Instance creates it on a kept GameObject carrying these initial values. The Skin
 * helper builds every skin entry with the same background colours and the highest-score unlock
 * type; only the ID, the condition text and the threshold differ. The colour sets, sign-in rewards
 * and stacking-mode values are literals.
 */
using System.Collections.Generic;
using UnityEngine;
using EvriDor;

/// <summary>
/// 策划设定的数值：皮肤、颜色、签到奖励、堆叠模式参数
/// </summary>
public class DataSetter : WSingleton<DataSetter>
{
    //皮肤数据列表，与Data.skinUnlockDict的键对应
    public List<SkinData> skinDataList = new List<SkinData>
    {
        Skin("Default", "默认皮肤", 0),
        Skin("Woven", "堆叠模式达到100分解锁", 100),
        Skin("Soccer", "堆叠模式达到200分解锁", 200),
        Skin("Retro", "堆叠模式达到300分解锁", 300),
    };

    //颜色数据列表：层块色度、背景图顶部和底部颜色
    public List<ColorData> colorDataList = new List<ColorData>
    {
        new ColorData(new Color[] { new Color(1f, 0.55f, 0.45f), new Color(1f, 0.8f, 0.4f), new Color(0.95f, 0.4f, 0.6f) }, 10)
            { bgTopColor = new Color(1f, 0.85f, 0.7f), bgBottomColor = new Color(0.95f, 0.55f, 0.5f) },
        new ColorData(new Color[] { new Color(0.3f, 0.7f, 0.9f), new Color(0.4f, 0.9f, 0.8f), new Color(0.3f, 0.5f, 0.9f) }, 10)
            { bgTopColor = new Color(0.7f, 0.9f, 1f), bgBottomColor = new Color(0.3f, 0.55f, 0.8f) },
        new ColorData(new Color[] { new Color(0.5f, 0.8f, 0.4f), new Color(0.9f, 0.9f, 0.4f), new Color(0.3f, 0.7f, 0.5f) }, 10)
            { bgTopColor = new Color(0.85f, 0.95f, 0.75f), bgBottomColor = new Color(0.4f, 0.65f, 0.45f) },
        new ColorData(new Color[] { new Color(0.6f, 0.4f, 0.9f), new Color(0.9f, 0.5f, 0.8f) }, 10)
            { bgTopColor = new Color(0.8f, 0.7f, 1f), bgBottomColor = new Color(0.45f, 0.35f, 0.7f) },
    };

    //测试用颜色数据列表
    public List<ColorData> testColorDataList = new List<ColorData>
    {
        new ColorData(new Color[] { new Color(1f, 1f, 1f), new Color(0f, 0f, 0f) }, 5)
            { bgTopColor = new Color(0.9f, 0.9f, 0.9f), bgBottomColor = new Color(0.2f, 0.2f, 0.2f) },
    };
    public bool isColorTesting = false;

    /// <summary>
    /// Each entry equals the bgTopColor of the colorDataList entry at the same index, for all four
    /// sets.
    /// </summary>
    public Color[] backgroundColors =
    {
        new Color(1f, 0.85f, 0.7f), new Color(0.7f, 0.9f, 1f), new Color(0.85f, 0.95f, 0.75f), new Color(0.8f, 0.7f, 1f)
    };
    public bool setBeginColorData = false;
    public int beginColorListIndex = 0;

    //七天签到奖励钻石数
    public int[] signInDiamondRewards = { 10, 20, 30, 40, 50, 60, 100 };

    //堆叠模式
    public float baseMoveTime = 1.6f;
    public float currentMoveTimeAdjustRatio = 0.95f;
    public float matchPosErrorRange = 0.15f;
    public int maxComboForResize = 3;
    public int[] reviveDiamondPrize_StackingUp = { 20, 40 };
    public bool isAutoControl = false;

    /// <summary>
    /// The fixed background top and bottom colours equal the second colour set's bgTopColor and
    /// bgBottomColor. Each call makes its own empty colorDataList, so skins never share one list.
    /// </summary>
    static SkinData Skin(string id, string text, int value)
    {
        return new SkinData
        {
            skinID = id,
            clipUV = false,
            isBgGradient = true,
            fixedBgTopColor = new Color(0.7f, 0.9f, 1f),
            fixedBgBottomColor = new Color(0.3f, 0.55f, 0.8f),
            colorDataList = new List<ColorData>(),
            skinUnlockType = SkinData.SkinUnlockType.HighestScore,
            unlockConditionText = text,
            unlockConditionValue = value
        };
    }
}
