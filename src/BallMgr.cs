/*
 * Keeps the balls of one game scene: it creates them, tracks which are alive, caps the leftover
 * dead ones and moves balls along a 19-slot loading channel toward the firing slot. AddBall puts
 * each new ball into both the alive list and the master list, and OnBallDead moves it from alive
 * to dead and tells the scene when no ball is left alive. The channel array maps slot to ball.
 * PutBallToChannel parks a ball in the deepest free slot, and ShootBall fires whatever sits in
 * slot 18. MoveNext then pulls the queue forward one slot at a time and finally asks the scene to
 * watch for new entries again. ShootBallOneByOne chains ShootBall through delayed calls to fire a
 * group.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using FenvaNix;

public class BallMgr {
	/// <summary>
	/// Receives the OnDead, OnLastBallInGroupShooted and StartDetectForBallEnterChannel callbacks.
	/// </summary>
	private StandardGameScene _curScene;
	
	/// <summary>
	/// Alive balls; OnBallDead moves a ball from here to _deadBallList.
	/// </summary>
	private List<BallBase> _ballList = new List<BallBase> ();
	private List<BallBase> _deadBallList = new List<BallBase> ();
	/// <summary>
	/// Every ball not yet destroyed, alive or dead; OnGameClean destroys each one from here.
	/// </summary>
	private List<BallBase> _allBallList = new List<BallBase> ();

	/// <summary>
	/// Waypoints indexed by channel slot, 19 points for slots 0 to 18; the last point (-2.78, 0.77)
	/// is the same spot ShootBall puts the ball on before firing.
	/// </summary>
	public readonly Vector3[] _ballEnterChannelPath = new Vector3[]{
		new Vector2(-0.02f,4.294f),
		new Vector2(-0.198f, 3.969f),

		new Vector2(-0.574f, 3.913f),
		new Vector2(-0.946f, 3.913f),
		new Vector2(-1.322f, 3.913f),
		new Vector2(-1.694f, 3.913f),
		new Vector2(-2.05f, 3.913f),
		new Vector2(-2.411f, 3.913f),
		new Vector2(-2.788f, 3.913f),
		new Vector2(-3.152f, 3.813f),
		new Vector2(-3.276f, 3.461f),
		new Vector2(-3.276f, 3.09f),
		new Vector2(-3.276f, 2.73f),
		new Vector2(-3.276f, 2.36f),
		new Vector2(-3.276f, 1.97f),
		new Vector2(-3.276f, 1.6f),
		new Vector2(-3.276f, 1.22f),
		new Vector2(-3.199f, 0.878f),
		new Vector2(-2.78f, 0.77f)
	};
	/// <summary>
	/// UpBallInChannel uses only the x of the first point.
	/// </summary>
	public readonly Vector3[] _ballUpChannel = new Vector3[]{
		new Vector2(3.26f, -2.18f),
		new Vector2(3.26f, 5.91f),
		new Vector2(1.11f, 6.79f),
	};

	

	/// <summary>
	/// Slot index to ball, null when the slot is empty; slot 18 is the one ShootBall fires from.
	/// </summary>
	private BallBase[] _channelIndex_Ball_Array = new BallBase[MyDefine.ChannelMaxBallCount];

	private BallBase _curToShootBall;

    /// <summary>
    /// Zero means no group force has been latched yet.
    /// </summary>
    private float _curShootForce;

    /// <summary>
    /// Keyed by skin id; AddBall reads the sprite name for the player's current skin from here.
    /// </summary>
    private Dictionary<int, BallRowData> _ballRowDataDic = new Dictionary<int, BallRowData>();
    public BallMgr(StandardGameScene scene, BallSheetData ballSheetData)
    {
        _curScene = scene;

        for (int i = 0; i <= 18; i++)
        {
            _channelIndex_Ball_Array[i] = null;
        }
        _ballRowDataDic = ballSheetData.key2RowDataDict;
    }

    public void UpBallInChannel(BallBase ball) {
        // Snaps the ball to the up channel's x, keeps its height and then gives it a straight
        // upward velocity of 15.
        ball.loadGameobject.transform.position = new Vector2(_ballUpChannel[0].x, ball.loadGameobject.transform.position.y);
        ball.SetBallVelocity(new Vector2(0f, 15));
    }

    //球的数量可从配置文件中得到
    public void InitBalls (int ballCount, int ballLevel) {

		for (int i = 0 ; i < ballCount ; i ++) {
            // Spawns each ball at a random point with x in -3..-1 and y in 6..7.5, named ball0,
            // ball1 and so on.
            AddBall(new UnityEngine.Vector2(UnityEngine.Random.Range(-3f, -1f), UnityEngine.Random.Range(6f, 7.5f)), ballLevel).transform.name = ("ball" + i);
		}
	}

    public void OnGameClean () {
		_ballList.Clear ();
		_deadBallList.Clear ();

		// Loops over a copy, so nothing that DoDestroy changes in _allBallList can shift the loop.
		List<BallBase> allList = new List<BallBase> ();
		allList.AddRange (_allBallList);
		for (int i = 0; i < allList.Count; i++) {
			allList[i].DoDestroy ();
		}

		_allBallList.Clear ();

		for (int i = 0; i <= 18; i++) {
			_channelIndex_Ball_Array [i] = null;
		}
	}

    public BallBase CreateExtraBall (Vector2 pos, int ballLevel, float shootAngle, float shootForce = 4)
    {
        // The extra ball is shot at once, with a default force of 4, and keeps the BIsExtra flag
        // for 5 seconds through a DOTween delayed call.
        var newBall = AddBall(pos, ballLevel);
        newBall.Shoot(shootAngle, shootForce, true);
        newBall.BIsExtra = true;
        DOVirtual.DelayedCall(5, () => {
            newBall.BIsExtra = false;
        });
        return newBall;
    }

    public BallBase AddBall (Vector2 pos, int ballLevel) {
        // The sprite comes from the row for the current skin; the dictionary indexer throws if
        // that skin has no row.
        BallBase ball = new BallBase (10001, _curScene, pos, ballLevel, WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.ball_atlas, _ballRowDataDic[NormalSingleton<PlayerInfoData>.Instance.CurSelectSkin].ballName));
		_ballList.Add (ball);
		_allBallList.Add (ball);
		return ball;
	}

	public BallBase GetBallByGameobj (GameObject toGetBallGo) {
		// Only alive balls are searched, matching either the ball's own transform object or its
		// loaded object; null when nothing matches.
		for (int i = 0; i < _ballList.Count; i++) {

			if (_ballList[i].transform.gameObject.Equals(toGetBallGo)) {
				return _ballList[i];
			}
			if (_ballList[i] != null && _ballList[i].loadGameobject != null && _ballList[i].loadGameobject.Equals(toGetBallGo)) {
				return _ballList[i];
			}
		}

		return null;
	}

    // 当存活球为0时死亡关卡结束
    public void OnBallDead(BallBase deadBall) {
        // Only a ball still in the alive list is moved, so a repeated call for the same ball
        // changes no list.
        if (_ballList.Contains(deadBall)) {
			_ballList.Remove(deadBall);

			_deadBallList.Add(deadBall);

            #region
            deadBall.ShowTrailRender(false);
			// Once the dead list grows past MaxDeadBallCount, one randomly picked dead ball is
			// destroyed and dropped from both lists, so the leftovers stay bounded.
			if (_deadBallList.Count > MyDefine.MaxDeadBallCount) {
				BallBase toKillBall = _deadBallList[Random.Range(0, _deadBallList.Count - 1)];
				toKillBall.DoDestroy();

				_deadBallList.Remove(toKillBall);
				_allBallList.Remove(toKillBall);
			}
			#endregion
        }

        // Checked on every call, whether or not this ball was alive.
        if (_ballList.Count == 0) {
            _curScene.OnDead();
        }
    }

    public int GetAliveBallCount()
    {
        return _ballList.Count;
    }


	public void DoUpdate () {
		for (int i = 0; i < _ballList.Count; i++) {
			_ballList[i].DoUpdate();
		}
	}

	public void SetCurShootBall (BallBase ball) {
		_curToShootBall = ball;
	}

	public float CalculateShootForce (int angle) {
		// Worked example: angle 45 makes the power term 0, so the force is 0.05*45 = 2.25 times a
		// random 1..2, giving 2.25..4.5; angle 90 gives 0.009*45^1.4 ≈ 1.86 plus 4.5 ≈ 6.36,
		// scaled to about 6.36..12.7.
		float shootForce = Random.Range(1f, 2f) * (0.009f * Mathf.Pow(Mathf.Abs(angle - 45), 1.4f) + 0.05f * angle);
		return shootForce;
	}

	public bool ShootBall (float shootAngle, float power) {
		if (_ballList.Count <= 0) {
			Debug.LogError("balllist is empty");
			return false;
		}
		
		_curToShootBall = _channelIndex_Ball_Array [18];

		if (_curToShootBall == null) {
			// With the firing slot empty, the queue is still pulled forward so a later try can
			// find a ball; false tells the group loop not to count this attempt.
			MoveNext (17);
            Debug.LogError("curtoshootball is none!");
			return false;
		} else {
			_channelIndex_Ball_Array[18] = null;
			// Moves the ball onto the last channel waypoint before the shot.
			_curToShootBall.loadGameobject.transform.position = new Vector2(-2.78f, 0.77f);
			_curToShootBall.Shoot(shootAngle, power);
			_curToShootBall = null;
		}

		// The firing slot is now empty, so every queued ball moves up one slot.
		MoveNext (17);

		return true;
	}

	/// <summary>
	/// The function re-schedules itself every 0.15 s. The count only drops on a successful shot, so
	/// an empty firing slot is retried; once no ball is alive the group ends. The first force is
	/// latched for the whole group and reset to 0 when the group is done.
	/// </summary>
	public void ShootBallOneByOne(int shootAngle, int toShootCount, float shootVelocity) {

        Debug.LogError("to shoot count is" + toShootCount + "angle" + shootAngle + " shoot velocity" + shootVelocity);

        if (toShootCount > 0 && _ballList.Count > 0) {

            // Mathf.Approximately checks for the unset zero, so only the first call of a group
            // latches shootVelocity.
            if (Mathf.Approximately(0, _curShootForce)) {
                _curShootForce = shootVelocity;
            }

            if (ShootBall(shootAngle, _curShootForce)) {
				toShootCount -= 1;
			}

			// The closure carries the possibly decreased count into the next attempt.
			DOVirtual.DelayedCall(MyDefine.OneTimeShootInterval, () => {
				ShootBallOneByOne (shootAngle, toShootCount,shootVelocity);
			});
		} else {
            _curShootForce = 0;
            // The scene is notified once a group ends, even when the group was called with no
            // count or no alive balls.
            _curScene.OnLastBallInGroupShooted ();
		}
	}

	//把当前球数据移动到下一个位置
	//curToDetectBallIndex 球要移动到curToDetectBallIndex+1
	public void MoveNext (int curToDetectBallIndex) {

		// Recurses from the given slot down to 0, moving each ball into the next slot. Example:
		// after slot 18 is fired, MoveNext(17) moves 17→18, 16→17 and so on to 0→1, then
		// MoveNext(-1) restarts entry detection.
		if (curToDetectBallIndex < 0) {
			_curScene.StartDetectForBallEnterChannel(true);
            return;
		}

		BallBase curBall = _channelIndex_Ball_Array [curToDetectBallIndex];
		// The recursion ends here, so entry detection is not restarted on this path.
		if (curBall == null) {
			Debug.LogError (curToDetectBallIndex + "的位置ballbase为空");
			return;
		}

		int curBallCurIndex = curBall.CurIndexInChannel;
		// -1 means the ball is not in the channel.
		if (curBallCurIndex == -1) {
			return;
		}

        if (_channelIndex_Ball_Array[curToDetectBallIndex + 1] == null) {

            if (curBallCurIndex != -1) {
                _channelIndex_Ball_Array[curBallCurIndex] = null;
            }

            _channelIndex_Ball_Array[curBallCurIndex + 1] = curBall;
            curBall.CurIndexInChannel = curBallCurIndex + 1;
            curBall.MovPath.Enqueue(_ballEnterChannelPath[curBallCurIndex + 1]);
            // Only the ball moving out of slot 17 into the firing slot gets
            // LastBallMoveNextInterval; the others pass -1.
            curBall.DoMovPath(true, curToDetectBallIndex == 17 ? MyDefine.LastBallMoveNextInterval : -1);
            MoveNext(curToDetectBallIndex - 1);


        } else {
            // The next slot is occupied, so the chain stops without moving the lower balls.
            Debug.LogError("前一格还有球,错误!" + (curToDetectBallIndex + 1));
        }
	}

	public bool PutBallToChannel (BallBase ball, bool isShootState) {

		if (ball == null) {
			return false;
		}


		// Example: a ball at -1 with slots 18 and 17 taken gets slot 16 and queues waypoints 0
		// through 16.
		int toPutIndex = GetCurEmptyChannel (ball.CurIndexInChannel);
		if (toPutIndex == -1) {
			return false;
		}

		// Physics is turned off so that the ball follows only its queued path.
		ball.RigidBody2D.simulated = false;

		if (ball.CurIndexInChannel != -1) {
			Debug.LogError("错误!当前CurIndexInChannel不为-1");
		}
		Debug.Log(ball.transform.name + "  " + ball.CurIndexInChannel + "put 到位置" + toPutIndex);

		for (int i = ball.CurIndexInChannel + 1 ; i <= toPutIndex; i++) {
			ball.MovPath.Enqueue (_ballEnterChannelPath[i]);
		}

		_channelIndex_Ball_Array [toPutIndex] = ball;
		ball.CurIndexInChannel = toPutIndex;

		// Shooting uses MoveNextInterval; otherwise BallMovTimeInChannel.
		ball.DoMovPath (false , isShootState ? MyDefine.MoveNextInterval : MyDefine.BallMovTimeInChannel);

		return true;
	}

	public int GetCurBallCountInChannel () {
		int count = 0;

		for (int i = 0 ; i < _channelIndex_Ball_Array.Length ; i ++) {

			// Balls still being put into the channel are not counted.
			if (_channelIndex_Ball_Array[i] != null && !_channelIndex_Ball_Array[i].BIsPutting) {
				count ++;
			}
		}
		return count;
	}

	public int GetCurEmptyChannel (int startGetIndex) {

		// Scans from the last slot downward, stopping just above startGetIndex; -1 when every slot
		// in range is taken.
		for (int i = _channelIndex_Ball_Array.Length - 1 ; i >= startGetIndex + 1 ; i --) {
			if (_channelIndex_Ball_Array[i] == null) {
				return i;
			}
		}
		return -1;
	}
}
