/*
 * Plays background music on one looping AudioSource and effects on a second, both added in Awake.
 * PlayAudio sorts a name into music or effect by its bgm prefix and checks the matching switch
 * stored in MemoryHelper. It then applies a per-name minimum interval, loads the clip through
 * ResourceManager and plays it. The switch properties save the new value and stop or restart
 * playback at once.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 声音管理：一个AudioSource放背景音乐，一个放音效
/// 开关保存在MemoryHelper(MusicState、SoundState)，声音按名字通过ResourceManager加载
/// </summary>
[AutoCreateOnGameStart]
public class AudioManager : SingletonBehaviour<AudioManager>
{
    #region 字段

    private AudioSource _bgAudioSource;
    private AudioSource _effectAudioSource;

    //每个音效上次播放的时间，用于播放间隔
    private readonly Dictionary<string, float> _lastPlayTimeDic = new Dictionary<string, float>();

    //背景音乐开关，关闭时停止，打开时播放
    public bool CanPlayBgAudio
    {
        get { return MemoryHelper.GetMusicState(); }
        set
        {
            // The value is saved first, so PlayBg below reads the switch as on.
            MemoryHelper.SetMusicState(value);
            if (value)
            {
                PlayBg();
            }
            else
            {
                _bgAudioSource.Stop();
            }
        }
    }

    //音效开关，关闭时停止正在播放的音效
    public bool CanPlayEffectAudio
    {
        get { return MemoryHelper.GetSoundState(); }
        set
        {
            MemoryHelper.SetSoundState(value);
            if (!value)
            {
                _effectAudioSource.Stop();
            }
        }
    }

    #endregion

    #region 方法

    protected override void Awake()
    {
        base.Awake();
        // Both sources are created only here, so Awake must run before any switch or play call.
        _bgAudioSource = gameObject.AddComponent<AudioSource>();
        _bgAudioSource.playOnAwake = false;
        _bgAudioSource.loop = true;

        _effectAudioSource = gameObject.AddComponent<AudioSource>();
        _effectAudioSource.playOnAwake = false;
    }

    /// <summary>
    /// 播放游戏背景音乐(循环)，已在播放时不重新开始
    /// </summary>
    public void PlayBg()
    {
        PlayAudio(GameSounds.BGM_GAME, -1f, true);
    }

    /// <summary>
    /// 播放声音，bgm开头的是背景音乐，其他是音效
    /// </summary>
    /// <param name="audioName">声音名</param>
    /// <param name="intervalTime">同一声音两次播放的最小间隔(秒)，小于0时用MemoryHelper.AudioConfigs中的配置</param>
    /// <param name="loop">是否循环</param>
    public void PlayAudio(string audioName, float intervalTime = -1f, bool loop = false)
    {
        if (string.IsNullOrEmpty(audioName))
        {
            return;
        }

        // Names starting with bgm (case-sensitive) go to the music source; every other name is an
        // effect.
        EAudioType audioType = audioName.StartsWith("bgm") ? EAudioType.Bg : EAudioType.Effect;
        if (audioType == EAudioType.Bg && !CanPlayBgAudio)
        {
            return;
        }

        if (audioType == EAudioType.Effect && !CanPlayEffectAudio)
        {
            return;
        }

        if (intervalTime < 0)
        {
            // A name missing from the config leaves intervalTime at 0, which turns the interval
            // check off.
            MemoryHelper.AudioConfigs.TryGetValue(audioName, out intervalTime);
        }

        float lastPlayTime;
        float now = Time.realtimeSinceStartup;
        // E.g. with interval 0.5 and the last play at 10.2, a call at 10.5 is dropped and one at
        // 10.8 plays.
        if (intervalTime > 0 && _lastPlayTimeDic.TryGetValue(audioName, out lastPlayTime) && now - lastPlayTime < intervalTime)
        {
            return;
        }

        AudioClip clip = SingletonBehaviour<ResourceManager>.instance.LoadAsset<AudioClip>(audioName);
        if (clip == null)
        {
            LogUtil.LogError("播放声音失败,audioName = " + audioName);
            return;
        }

        // The time is recorded only after the clip loads, so a failed load doesn't start an
        // interval.
        _lastPlayTimeDic[audioName] = now;

        if (audioType == EAudioType.Bg)
        {
            // If the same clip is already playing it is left alone, so the music doesn't restart
            // from the beginning.
            if (_bgAudioSource.isPlaying && _bgAudioSource.clip == clip)
            {
                return;
            }

            _bgAudioSource.clip = clip;
            _bgAudioSource.loop = loop;
            _bgAudioSource.Play();
        }
        else
        {
            // PlayOneShot lets effects overlap on the one source; Stop on that source cuts them
            // all.
            _effectAudioSource.PlayOneShot(clip);
        }
    }

    public void StopAllAudio()
    {
        _bgAudioSource.Stop();
        _effectAudioSource.Stop();
    }

    #endregion
}
