/*
 * Holds the game's shared tuning values as static members of MyDefine: board and shooting timings,
 * ball counts, Unity layer indices, audio ids and sound button sprite names. MyTools is an empty
 * static class. Most values are compile-time constants, but a few are mutable static fields shared
 * by the whole program.
 */
using UnityEngine;

namespace FenvaNix
{
    /// <summary>
    /// My tools.
    /// </summary>
    public static class MyTools
    {
        static MyTools()
        {
        }
    }

    public static class MyDefine
    {

        #region board

        /// <summary>
        /// Const values are copied into callers at compile time, so callers in other assemblies
        /// keep the old value until they are rebuilt.
        /// </summary>
        public const float OneTimeShootInterval = 0.15f;
        public const float MoveNextInterval = 0.1f;

        /// <summary>
        /// Vector2 cannot be const, so this field and BuffAppearTimeLimit are static readonly and
        /// are built once when the class is first used.
        /// </summary>
        public static readonly Vector2 BoardDragLimitVec = new Vector2(-3.6f, 2f);

        public const float LastBallMoveNextInterval = 0.1f;


        public const float BallMovTimeInChannel = 0.09f;
        public const float BallMovToFirstChannelTime = 0.2f;

        public const float ShootVelocity = 4f;
        public const int Angle = 45;
        public const int ShootCount = 3;
        public const int GroupShootInterval = 2;
        public const float GravityOutChannel = 1.5f;
        public const float BoardMovSpeed = 60f;
        #endregion

        #region buff

        public static readonly Vector2 BuffAppearTimeLimit = new Vector2(3f, 10f);

        #endregion

        #region addBall
        public const int ChannelMaxBallCount = 19;
        public const int InitBallCount = 50;
        public const int MaxDeadBallCount = 80;
        #endregion

        /// <summary>
        /// gold add on ads of shop item.
        /// </summary>
        public const int GoldAddOnWatchShopAds = 100;

        public const int GameOverCountDownTime = 10;

        /// <summary>
        /// These four fields are mutable statics, not constants: a change made anywhere is seen by
        /// all code and lasts until the app domain reloads, not just until the scene changes.
        /// </summary>
        public static int MaxShopAdsOneDay = 10;
        public static int PauseCount = 0;
        public static int GameoverCount = 0;
        public const int RebornBallCount = 30;
        public const int GameBeginAdBallCount = 10;
        public static bool IsFirstDrag = true;

        #region Layer
        /// <summary>
        /// Layer indices must lie in Unity's 0 to 31 range; a mask is built by shifting, for
        /// example 1 &lt;&lt; LayerBoard is 4096.
        /// </summary>
        public const int LayerDefault = 0;
        public const int LayerUI = 5;
        public const int LayerWall = 8;
        public const int LayerUpWall = 9;
        public const int LayerDownWall = 10;
        public const int LayerLeftAreaBall = 11;
        public const int LayerBoard = 12;
        public const int LayerBuff = 13;
        public const int LayerObstacle = 14;
        public const int LayerMiddleAreaBall = 15;
        public const int LayerRightAreaBall = 16;
        public const int LayerTopAreaBall = 17;
        public const int LayerU = 18;
        /// <summary>
        /// The enum reuses indices from the constants above: channel equals LayerLeftAreaBall (11),
        /// BottomBoard equals LayerRightAreaBall (16) and ball equals LayerTopAreaBall (17).
        /// </summary>
        public enum Layer { channel = 11, BottomBoard = 16, ball = 17 }
        #endregion

        //Constants
        public const string TagBottomObstacle = "TagBottomObstacle";

        #region Audio id
        /// <summary>
        /// The audio ids run consecutively from 10001 to 10021, each one unique.
        /// </summary>
        public const int Audio_BallHitBoard = 10001;
        public const int Audio_BallHitWall = 10002;
        public const int Audio_BallShoot = 10003;
        public const int Audio_BuySkin = 10004;
        public const int Audio_BigBallSplit = 10005;
        public const int Audio_BuffAppear = 10006;
        public const int Audio_BallLevelUp = 10007;
        public const int Audio_BallSkinChange = 10008;
        public const int Audio_BallBigger = 10009;
        public const int Audio_ButtonClick = 10010;
        public const int Audio_ExtraBall = 10011;
        public const int Audio_Board_Short = 10012;
        public const int Audio_BallHitMoney = 10013;
        public const int Audio_AddGoldAfterAd = 10014;
        public const int Audio_Unknow = 10015;
        public const int Audio_Unknow2 = 10016;
        public const int Audio_Unknow3 = 10017;
        public const int Audio_AddScore = 10018;
        public const int Audio_BallOutRightChannel = 10019;
        public const int Audio_Celebrate = 10020;

        public const int Audio_BGM = 10021;

        #endregion

        #region sound button sprites
        public const string btn_sound_off = "btn_sound_off";
        public const string btn_sound_on = "btn_sound_on";
        public const string btn_music_off = "btn_music_off";
        public const string btn_music_on = "btn_music_on";
        #endregion
    }
}
