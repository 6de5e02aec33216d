using System;
using UnityEngine;
/// <summary>
/// Plays one AudioRowData clip on its own AudioSource through the states Sleeping, Loading, Ready,
/// Playing and Pause. AttachClip passes a random roll and then requests the clip asynchronously
/// from WAudioPool. OnClipLoadComplete normalises the fade and loop settings and starts playback if
/// it is still wanted. DoUpdate applies fade-in and fade-out in unscaled time. It stops after
/// loopCount clip lengths, because the source itself loops endlessly. DoClean returns the clip to
/// the pool and resets the instance, and DoDestroy removes the AudioSource.
/// </summary>
public class WAudio : WLogic {
    /// <summary>
    /// Added to WEntry's GameObject in the constructor; enabled only while Playing or Paused.
    /// </summary>
    private AudioSource _sources;
    /// <summary>
    /// 当前播放的声音数据
    /// </summary>
    private AudioRowData _config;
    public AudioRowData config
    {
        get { return _config; }
    }
    /// <summary>
    /// 持续播放过的时间
    /// </summary>
    private float _totalPlayTime;
    /// <summary>
    /// Whether a clip that finishes loading starts at once; Stop and Pause during Loading clear it,
    /// while Play and Resume set it.
    /// </summary>
    private bool _playWhenLoaded = true;
    private EAudioPlayState _state = EAudioPlayState.Sleeping;
    public EAudioPlayState state
    {
        get { return _state; }
    }
    /// <summary>
    /// 游戏目标音量
    /// </summary>
    public float targetVolume
    {
        // Config volume times the global volume times the music volume (soundType 0) or the effect
        // volume; for example 0.8 × 0.5 × 1 = 0.4. Without a config it is 1.
        get
        {
            if (_config != null)
            {
                if (_config.soundType == 0)
                {//背景音乐
                    return _config.volume * WEntry.instance.GetManager<WAudioManager>().globalVolume * WEntry.instance.GetManager<WAudioManager>().music_volume;
                }
                else
                {//游戏音效
                    return _config.volume * WEntry.instance.GetManager<WAudioManager>().globalVolume * WEntry.instance.GetManager<WAudioManager>().effect_volume;
                }
            }
            return 1f;
        }
    }
    public WAudio()
    {
        _sources = WEntry.instance.gameObject.AddComponent<AudioSource>();
        _sources.loop = true;
        _sources.enabled = false;
    }
    public void AttachClip(AudioRowData config)
    {
        if (_config != null)
        {
            // Cleaning first returns the previous clip to the pool.
            DoClean();
        }
        _config = config;

        // random is a chance out of 10000: Range yields 0..9999, so 2500 plays about a quarter of
        // the time and 10000 always; a null config or a failed roll leaves it Sleeping.
        if (_config != null && UnityEngine.Random.Range(0, 10000) < _config.random)
        {
            _playWhenLoaded = true;
            WEntry.instance.GetLogic<WAudioPool>().GetObjectNoSync(_config.path, OnClipLoadComplete);
            _state = EAudioPlayState.Loading;
        }
        else
        {
            _state = EAudioPlayState.Sleeping;
        }
    }
    private void OnClipLoadComplete(string path, UnityEngine.Object clip, object[] args)
    {
        // A clip arriving after the config was changed or cleared, or after this load already got
        // its clip, is returned to the pool instead of being played.
        if (_config != null && _config.path == path && _state == EAudioPlayState.Loading)
        {
            _sources.clip = clip as AudioClip;
            if (_sources.clip == null)
            {
                _state = EAudioPlayState.Sleeping;
            }
            else
            {
                if (_config.fadeInTime + _config.fadeOutTime > _sources.clip.length)
                {// 渐变时间修正
                    // Fades longer than the clip become half its length each; a 3 s clip with 2 s
                    // + 2 s fades gets 1.5 s + 1.5 s. This writes into the config object itself.
                    _config.fadeInTime = _config.fadeOutTime = _sources.clip.length / 2;
                }

                if (_config.loopCount < 0)
                {// -1 无限循环
                    _config.loopCount = 9999;
                }
                // Turns a count of 0 into 1; a negative count has already become 9999.
                _config.loopCount = Mathf.Max(1, _config.loopCount); // 必定会播放一次

                _state = EAudioPlayState.Ready;
                if (_playWhenLoaded)
                {
                    Play(true);
                }
            }
        }
        else
        {//过期回收
            WEntry.instance.GetLogic<WAudioPool>().RetrieveObject(clip);
        }
    }


    public void Play(bool rePlay = false)
    {
        // With rePlay, a Playing or Paused sound stops back to Ready and plays from the start,
        // restarting its fade-in.
        switch (_state)
        {
            case EAudioPlayState.Sleeping:
                break;
            case EAudioPlayState.Loading:
                _playWhenLoaded = true;
                break;
            case EAudioPlayState.Ready:
                _sources.enabled = true;
                _sources.Play();
                _totalPlayTime = 0;
                _state = EAudioPlayState.Playing;
                break;
            case EAudioPlayState.Playing:
                if (rePlay)
                {
                    // Stop leaves the state Ready, so the nested Play takes the Ready branch.
                    Stop();
                    Play();
                }
                break;
            case EAudioPlayState.Pause:
                if (rePlay)
                {
                    Stop();
                    Play();
                }
                else
                {
                    _sources.UnPause();
                    _state = EAudioPlayState.Playing;
                }
                break;
            default:
                break;
        }

    }
    /// <summary>
    /// 只停止，不清理资源
    /// </summary>
    public void Stop()
    {
        switch (_state)
        {
            case EAudioPlayState.Loading:
                _playWhenLoaded = false;
                break;
            case EAudioPlayState.Ready:
                break;
            case EAudioPlayState.Playing:
            case EAudioPlayState.Pause:
                _sources.Stop();
                _sources.enabled = false;
                _state = EAudioPlayState.Ready;
                break;
            default:
                break;
        }
    }
    public void Pause()
    {
        switch (_state)
        {
            case EAudioPlayState.Loading:
                _playWhenLoaded = false;
                break;
            case EAudioPlayState.Playing:
                _sources.Pause();
                _state = EAudioPlayState.Pause;
                break;
            default:
                break;
        }
    }
    public void Resume()
    {
        switch (_state)
        {
            case EAudioPlayState.Pause:
                _sources.UnPause();
                _state = EAudioPlayState.Playing;
                break;
            case EAudioPlayState.Loading:
                _playWhenLoaded = true;
                break;
            default:
                break;
        }
    }

    public override void DoUpdate()
    {
        base.DoUpdate();
        switch (_state)
        {
            case EAudioPlayState.Sleeping:
                break;
            case EAudioPlayState.Loading:
                break;
            case EAudioPlayState.Ready:
                break;
            case EAudioPlayState.Playing:
                // Unscaled time keeps fades and the end point independent of Time.timeScale;
                // Paused sounds don't accumulate.
                _totalPlayTime += Time.unscaledDeltaTime;
                // Example: 10 s clip, loopCount 2, fadeIn 1, fadeOut 2, so the total is 20 s. At
                // 0.5 s the volume is half the target. Between 18 and 20 s it fades, so 19 s gives
                // (20−19)/2 = 0.5. At 20 s it stops.
                if (_totalPlayTime <= _config.fadeInTime)
                {// 淡入播放
                    _sources.volume = _totalPlayTime / _config.fadeInTime * targetVolume;
                }
                else if (_totalPlayTime + _config.fadeOutTime > _config.loopCount * _sources.clip.length
                    && _totalPlayTime < _config.loopCount * _sources.clip.length)
                {
                    _sources.volume = (_config.loopCount * _sources.clip.length - _totalPlayTime) / _config.fadeOutTime * targetVolume;
                }
                else if (_totalPlayTime >= _config.loopCount * _sources.clip.length)
                {//播放完毕
                    this.Stop();
                    // Overrides the Ready set by Stop, so Play does nothing until a new
                    // AttachClip.
                    _state = EAudioPlayState.Sleeping;
                }
                else if(_sources.volume != targetVolume)
                {
                    _sources.volume = targetVolume;
                }
                break;
            case EAudioPlayState.Pause:
                break;
            default:
                break;
        }
    }

    public override void DoClean()
    {
        base.DoClean();
        // Stops the source before its clip is handed back to the pool.
        Stop();
        if (_sources.clip != null)
        {
            WEntry.instance.GetLogic<WAudioPool>().RetrieveObject(_sources.clip);
        }
        _sources.clip = null;

        _config = null;
        _totalPlayTime = 0;
        _state = EAudioPlayState.Sleeping;
    }

	public override void DoDestroy ()
	{
        // Removes the AudioSource component added in the constructor.
        GameObject.DestroyImmediate(_sources);

		base.DoDestroy ();
	}
}
