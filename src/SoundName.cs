/// <summary>
/// 音效名，即 Resources/Audio/Sound 下的音频名。
/// </summary>
public enum SoundName
{
    umenucl01,
    GetAward,
    BuyCar,
    Merge,
    Crash,
    HitOut,
    Diving,
    SpeedUp,
    Start01,
    Lose01,
    Victory01,
    level_up
}
