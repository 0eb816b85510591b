/// <summary>
/// 背景音乐名，即 Resources/Audio/Music 下的音频名。
/// </summary>
public enum MusicName
{
    BGM
}
