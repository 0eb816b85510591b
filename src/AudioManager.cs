using UnityEngine;

/// <summary>
/// 声音管理：一个循环播放背景音乐的 AudioSource，一个播放音效的 AudioSource。
/// 音频从 Resources/Audio/Music 和 Resources/Audio/Sound 读取。
/// </summary>
public class AudioManager : MonoSingletonBase<AudioManager>
{
    private AudioSource musicSource;
    private AudioSource soundSource;

    /// <summary>
    /// 音量 0..1。设置界面开时传 100 或 1，关时传 0，超出的部分截到 0..1。
    /// </summary>
    public float MusicVolume
    {
        get { return musicSource.volume; }
        set { musicSource.volume = Mathf.Clamp01(value); }
    }

    public float SoundVolume
    {
        get { return soundSource.volume; }
        set { soundSource.volume = Mathf.Clamp01(value); }
    }

    private void Awake()
    {
        // Made here rather than in Init so that a sound asked for before Init still has a source.
        musicSource = gameObject.AddComponent<AudioSource>();
        musicSource.loop = true;
        soundSource = gameObject.AddComponent<AudioSource>();
    }

    public override void Init()
    {
    }

    public void PlayMusic(MusicName name)
    {
        AudioClip clip = Resources.Load<AudioClip>("Audio/Music/" + name);
        // The same music already playing is not restarted.
        if (musicSource.clip == clip && musicSource.isPlaying)
        {
            return;
        }
        musicSource.clip = clip;
        musicSource.Play();
    }

    public void PlaySound(SoundName name)
    {
        soundSource.PlayOneShot(Resources.Load<AudioClip>("Audio/Sound/" + name));
    }
}
