/*
 * Drives a Unity Animator by firing a trigger named after the requested state, then reports that
 * state's progress each frame. PlayAnimation records the requested name and speed and fires the
 * trigger only when layer 0 actually has that state. DoUpdate then reads layer 0 and fires the
 * trigger again if the animator has drifted to another state. It raises onNormalizedTimeUpdate
 * with the state hash and normalized time. When the state can't be played, DoUpdate simulates the
 * time from deltaTime and speed. Assigning a new Animator replays the last request.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class WAnimator : WLogic
{
    private Animator _animator;
    /// <summary>
    /// Assigning the same reference does nothing; a different one replays the last requested state,
    /// so a PlayAnimation issued before the Animator existed still takes effect.
    /// </summary>
    public Animator animator
    {
        get { return _animator; }
        set
        {
            if (_animator != value)
            {
                _animator = value;
                if (_animator != null)
                {
                    _animator.logWarnings = ClientConfig.SHOW_LOG;
                }

                if (!string.IsNullOrEmpty(_preRequestStateName))
                {
                    PlayAnimation(_preRequestStateName, _preRequestStateSpeed);
                }
            }
        }
    }

    public bool enableAnimation
    {
        get { return _animator != null && _animator.runtimeAnimatorController != null; }
    }

    private string _preRequestStateName = string.Empty;
    private float _preRequestStateSpeed = 1f;
    private string _crtStateName = string.Empty;
    /// <summary>
    /// Validity seen by the previous PlayAnimation call, so a repeated request for the same name
    /// can fire its trigger once the animator becomes ready.
    /// </summary>
    private bool _preIsValidState;
    private bool _crtIsValidState;
    private float _crtNormalizedTime;
    private AnimatorStateInfo _currentStateInfo;

    public event Action<int, float> onNormalizedTimeUpdate;

    public void PlayAnimation(string stateName, float speed = 1)
    {
        // Valid only when the animator exists, has a controller, is enabled and initialized, and
        // layer 0 holds a state with this name's hash; the trigger is assumed to share the state's
        // name.
        _crtIsValidState = _animator != null && _animator.runtimeAnimatorController != null && _animator.enabled && _animator.isInitialized && _animator.HasState(0, Animator.StringToHash(stateName));

        if (_crtStateName == stateName)
        {
            // For a repeated name the trigger fires only on the change from invalid to valid, so
            // calling every frame doesn't retrigger; any other case just zeroes the time.
            if (_crtIsValidState && !_preIsValidState)
            {
                _animator.speed = speed;
                _animator.SetTrigger(stateName);
            }
            else
            {
                _crtNormalizedTime = 0;
            }
        }
        else
        {
            if (_crtIsValidState)
            {
                _animator.speed = speed;
                _animator.SetTrigger(stateName);
            }
            else
            {//状态错误
                _crtNormalizedTime = 0;
            }

            _crtStateName = stateName;
        }

        _preRequestStateName = stateName;
        _preRequestStateSpeed = speed;
        _preIsValidState = _crtIsValidState;
    }

    public override void DoUpdate()
    {
        base.DoUpdate();

        if (!_crtIsValidState)
        {//无效状态模拟一个时间
            // Simulated time is neither wrapped nor clamped; for example, speed 2 over 0.5 s gives
            // 1.0.
            _crtNormalizedTime += Time.deltaTime * _preRequestStateSpeed;
        }
        else
        {
            // During a transition the destination state is reported with time 0.
            if (_animator.IsInTransition(0))
            {
                _currentStateInfo = _animator.GetNextAnimatorStateInfo(0);
                _crtNormalizedTime = 0;
            }
            else
            {
                _currentStateInfo = _animator.GetCurrentAnimatorStateInfo(0);
                if (!_currentStateInfo.IsName(_preRequestStateName))
                {//状态不一致
                    // Fired each frame until the animator's current state matches the request.
                    _animator.SetTrigger(_preRequestStateName);

                    _crtNormalizedTime = 0;
                }
                else
                {
                    _crtNormalizedTime = _currentStateInfo.normalizedTime;
                }
            }
        }

        if (onNormalizedTimeUpdate != null)
        {
            onNormalizedTimeUpdate(Animator.StringToHash(_crtStateName), _crtNormalizedTime);
        }
    }

    public bool isInState(string stateName)
    {
        if (_animator != null && _animator.enabled)
        {
            if (_animator.IsInTransition(0))
            {
                _currentStateInfo = _animator.GetNextAnimatorStateInfo(0);
            }
            else
            {
                _currentStateInfo = _animator.GetCurrentAnimatorStateInfo(0);
            }

            return _currentStateInfo.IsName(stateName);
        }

        return false;
    }
}
