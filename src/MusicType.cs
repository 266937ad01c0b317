/// <summary>
/// 同一音效可同时播放的数量
/// </summary>
public enum MusicType
{
    Btn = 1,
}
