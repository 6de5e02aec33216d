/// <summary>
/// Playback state of one audio source.
/// </summary>
public enum EAudioPlayState{
    /** 读取中 */
    Loading,
    /** 就绪 */
    Ready,
    /** 播放中 */
    Playing,
    /** 暂停播放 */
    Pause,
    /** 休眠中 */
    Sleeping,
}
