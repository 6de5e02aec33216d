/*
 * Gives names to the game's sound ids, which callers cast to int for WAudioManager.Play.
 */
using FenvaNix;

namespace WCL {
    /// <summary>
    /// 游戏的声音管理器; AudioType 的值是声音表的ID
    /// </summary>
    public class MMyAudioManager : WAudioManager {

        /// <summary>
        /// Each member is set explicitly to a MyDefine constant, so member order does not affect
        /// the ids.
        /// </summary>
        public enum AudioType {
            BGM_MainUI = MyDefine.Audio_BGM,
            SFX_ClickButton = MyDefine.Audio_ButtonClick,
            SFX_ScoreSound = MyDefine.Audio_AddScore,
            SFX_EnterTopUp = MyDefine.Audio_BallOutRightChannel,
            SFX_DoubledUpSplit = MyDefine.Audio_BigBallSplit,
            SFX_DoubledAddOne = MyDefine.Audio_BallBigger,
            SFX_AddLevelSound = MyDefine.Audio_BallLevelUp,
            SFX_AddGoldSound = MyDefine.Audio_BallHitMoney,
            SFX_AddBallSound = MyDefine.Audio_ExtraBall,
        }
    }
}
