using UnityEngine;

[System.Serializable]
public class RankInfo
{
    //排行用户名
    public string nickName;
    //头像
    public string avatarUrl;
    //分数
    public int score;
    //货币数量
    public string coin;
    // 排名数
    public int rankIndex;

    /// <summary>
    /// 排行信息
    /// </summary>
    public RankInfo() { }
}
