using UnityEngine;

/// <summary>
/// 计时器: counts down from its creation in unscaled time, so a time scale of 0 does not stop it.
/// </summary>
public class WTimer {

    private float _duration;
    private float _startTime;

    public WTimer(float duration) {
        _duration = duration;
        _startTime = Time.unscaledTime;
    }

    //到期后 restart 为true时重新计时
    public bool IsExpired(bool restart) {
        if (Time.unscaledTime - _startTime < _duration) {
            return false;
        }
        if (restart) {
            _startTime = Time.unscaledTime;
        }
        return true;
    }
}
