/*
 * Keeps every WAudio it has made in _audios, and DoUpdate ticks all of them each frame. Play
 * reuses the first sleeping entry, or adds a new one when none is sleeping. Stop and Play's music
 * handling find entries by the key of the row they were given.
 */
using System.Collections.Generic;

/// <summary>
/// 声音管理器: plays AudioSheetData rows through WAudio logics, reusing sleeping ones. Only one
/// music (soundType 0) plays at a time; an id without a row plays nothing.
/// </summary>
public class WAudioManager : WLogicManager {

    private List<WAudio> _audios = new List<WAudio>();

    public float globalVolume { get; set; } = 1f;

    public float music_volume { get; set; } = 1f;

    public float effect_volume { get; set; } = 1f;

    public void Play(int audioId) {
        AudioRowData row = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<AudioSheetData>().GetRowData(audioId);
        if (row == null) {
            return;
        }
        WAudio free = null;
        foreach (WAudio audio in _audios) {
            // For a music row, every other music entry is cleaned; only a non-sleeping entry with
            // the same id makes Play return, so the current music is not restarted.
            if (row.soundType == 0 && audio.config != null && audio.config.soundType == 0) {
                //同一首背景音乐继续播放, 其它背景音乐停掉
                if (audio.config.key == audioId && audio.state != EAudioPlayState.Sleeping) {
                    return;
                }
                audio.DoClean();
            }
            // This check runs after the DoClean above, so a music entry cleaned in this same pass
            // can be picked if it is then sleeping.
            if (free == null && audio.state == EAudioPlayState.Sleeping) {
                free = audio;
            }
        }
        if (free == null) {
            free = new WAudio();
            _audios.Add(free);
        }
        free.AttachClip(row);
    }

    public void Stop(int audioId) {
        Stop(audioId, true);
    }

    //all 为false时只停止找到的第一个
    public void Stop(int audioId, bool all) {
        // Matches music and effects alike by row key; an id that was never played does nothing.
        foreach (WAudio audio in _audios) {
            if (audio.config != null && audio.config.key == audioId) {
                audio.DoClean();
                if (!all) {
                    return;
                }
            }
        }
    }

    public override void DoUpdate() {
        base.DoUpdate();
        foreach (WAudio audio in _audios) {
            audio.DoUpdate();
        }
    }
}
