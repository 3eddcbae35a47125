/*
 * Holds parallel static skin tables in which entry i of skinName, skinNameChn, conditions and
 * conditionsChn all describe the same skin. GetSkinConditions copies the condition strings into
 * the shared skinCondition dictionary, keyed by English name. It assigns through the indexer, so
 * repeated calls overwrite the keys instead of adding duplicates.
 */
using System.Collections.Generic;
using UnityEngine;
using EvriDor;

public static class SkinDataDeprecated
{
    public static int itemNum = 30;
    public static string[] skinName = { "Normal", "Tennis", "Basketball", "Football", "Watermelon", "Sailor", "EightBall" };
    public static string[] skinNameChn = { "普通", "网球", "篮球", "足球", "西瓜", "水手", "黑八" };

    public enum ItemShowType
    {
        HasGet,
        NoGet,
        NoSale
    }

    private static string[] conditions = { "", "Level, 11", "IniScore, 1000", "Level, 31", "Level, 51", "IniScore, 500", "IniScore, 1500" };
    public static string[] conditionsChn = { "无", "通过第10关", "无尽模式达到1000分", "通过第30关", "通过第50关", "无尽模式达到500分"
                                            , "无尽模式达到1500分" };

    public static Dictionary<string,string> skinCondition = new Dictionary<string, string>();

    public static Dictionary<string,string> GetSkinConditions()
    {
        // conditions must be at least as long as skinName, or indexing it throws.
        for(int i = 0; i < skinName.Length; i++)
        {
            skinCondition[skinName[i]] = conditions[i];
        }
        return skinCondition;
    }
}
