/*
 * Holds ball states and numeric buff type codes as enums nested in one static class.
 */
namespace FenvaNix
{
    public static class MyEnum
    {
        //小球的状态
        public enum BallState
        {
            Channel_Static = 0,
            Dynamic,
            DoubleSize,
            NormalSize
        }

        public enum BuffType
        {
            None = 10000,
            ForceUp = 10001,
            AddScore,   //10002
            BiggerSize, //10003
            AddGold,    //10004
            ExtraBall,  //10005
            /// <summary>
            /// Setting 10007 here leaves 10006 unused; ForceLeft through Dead then count up to
            /// 10013, and EnterTop's explicit 10014 matches that count.
            /// </summary>
            EnterChannel = 10007,  //10007
            ForceLeft,      //10008
            CalculateScore, //10009
            ForceDown,      //10010
            RecoverCollision, //10011
            NextToShot,  //10012
            Dead,        //10013
            EnterTop = 10014, //10014
            WaitForEnterChannel = 10015, //10015
        }
    }
}
