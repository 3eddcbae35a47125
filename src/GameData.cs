using UnityEngine;

/// <summary>
/// 游戏数据
/// </summary>
public class GameData
{

}
