/*
 * Holds the saved game state: volumes, first-run flags, level progress, scores, the chosen skin
 * and which skins are unlocked.
 */
using System.Collections.Generic;

[System.Serializable]
public class Data
{
    #region 游戏全局数据及解锁数据
    public double musicVolume;
    public double sfxVolume;
    public bool isFirstBlock;
    public int maxScore;
    public bool isFirstPlay;
    public int lv;
    public int maxPassLv;
    public int MaxLv;
    public bool allLvPass;
    public int highestScore_Stack;
    public bool isGuidePass;
    public string currentSkinID;
    public Dictionary<string, bool> skinUnlockDict;
    #endregion
    public Data()
    {
        musicVolume = 1.0f;
        sfxVolume = 1.0f;
        isFirstBlock = true;
        isFirstPlay = true;
        lv = 1;
        maxPassLv = 1;
        MaxLv = 73;
        currentSkinID = "Default";
        // Only the Default skin starts unlocked, which matches the default currentSkinID.
        skinUnlockDict = new Dictionary<string, bool>
            {
                { "Default",true  },
                { "Woven", false },
                { "Soccer", false },
                { "Retro", false },
            };
    }
}
