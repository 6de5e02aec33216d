/*
 * Turns two sheets of text-coded rows into shooting rules and returns the rule whose score range
 * holds the player's score. For each key of the ball-shoot sheet, the constructor parses that row
 * and the angle row with the same key into a Rule. The Rule holds a score range, a shot interval,
 * ball-count weights and a ShootRuleData with three speeds and three angle tables. InitRule copies
 * the parsed rules into _ruleQueue, which GetCurRule consumes forward as the score leaves each
 * range, and OnGameClean refills it. Every random pick rolls 0 to 99 against cumulative percentage
 * weights.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameRuleMgr {

    /// <summary>
    /// One angle table with three bands: [minAngle, middleAngle), [middleAngle, middleAngle2) and
    /// [middleAngle2, maxAngle), each with a percentage weight. The third band takes every roll
    /// past the first two weights.
    /// </summary>
    public class ShootRangeData {
        public int minAngle;
        public int middleAngle;
        public int middleAngle2;
        public int maxAngle;

        public int minAngleProbability;
        public int middleAngleProbability;
        public int maxAngleProbability;

        public ShootRangeData(int minAngle, int middleAngle, int middleAngle2, int maxAngle, int minAngleProbability, int middleAngleProbability, int maxAngleProbability) {
            this.minAngle = minAngle;
            this.middleAngle = middleAngle;
            this.middleAngle2 = middleAngle2;
            this.maxAngle = maxAngle;
            this.minAngleProbability = minAngleProbability;
            this.middleAngleProbability = middleAngleProbability;
            this.maxAngleProbability = maxAngleProbability;
        }
    }

    /// <summary>
    /// Three speeds, each paired with one angle table: A goes with minSpeed, B with middleSpeed and
    /// C with maxSpeed.
    /// </summary>
    public class ShootRuleData {
        public int minSpeed;
        public int middleSpeed;
        public int maxSpeed;

        public int minSpeedProbability;
        public int middleSpeedProbability;
        public int maxSpeedProbability;

        public ShootRangeData ShootRangeDataA;
        public ShootRangeData ShootRangeDataB;
        public ShootRangeData ShootRangeDataC;

        public ShootRuleData(int minSpeed, int middleSpeed, int maxSpeed, int minSpeedProbability, int middleSpeedProbability, int maxSpeedProbability, ShootRangeData shootRangeDataA, ShootRangeData shootRangeDataB, ShootRangeData shootRangeDataC) {
            this.minSpeed = minSpeed;
            this.middleSpeed = middleSpeed;
            this.maxSpeed = maxSpeed;
            this.minSpeedProbability = minSpeedProbability;
            this.middleSpeedProbability = middleSpeedProbability;
            this.maxSpeedProbability = maxSpeedProbability;
            ShootRangeDataA = shootRangeDataA;
            ShootRangeDataB = shootRangeDataB;
            ShootRangeDataC = shootRangeDataC;
        }

        /// <summary>
        /// The speed roll picks both the speed and which angle table to use. With weights 30, 50,
        /// 20, rolls 0 to 29 choose A, 30 to 79 choose B and the rest choose C.
        /// </summary>
        public int GetRandomShootAngle(out float shootVelocity) {
            int randomValue = Random.Range(0, 100);

            ShootRangeData curShootRangeData = null;
            if (randomValue < minSpeedProbability) {
                curShootRangeData = ShootRangeDataA;
                shootVelocity = minSpeed;
            } else if (randomValue < middleSpeedProbability + minSpeedProbability) {
                curShootRangeData = ShootRangeDataB;
                shootVelocity = middleSpeed;
            } else {
                curShootRangeData = ShootRangeDataC;
                shootVelocity = maxSpeed;
            }

            // A second, independent roll picks the band. The integer Random.Range excludes its
            // upper bound, so a band from 30 to 60 gives angles 30 to 59, and equal bounds return
            // that bound.
            int randomValue2 = Random.Range(0, 100);
            if(randomValue2 < curShootRangeData.minAngleProbability) {
                return Random.Range(curShootRangeData.minAngle, curShootRangeData.middleAngle);
            }else if(randomValue2 < curShootRangeData.middleAngleProbability + curShootRangeData.minAngleProbability) {
                return Random.Range(curShootRangeData.middleAngle, curShootRangeData.middleAngle2);
            }else {
                return Random.Range(curShootRangeData.middleAngle2, curShootRangeData.maxAngle);
            }
        }
    }

    /// <summary>
    /// One score range with its shot timing, ball-count weights and shooting data.
    /// </summary>
    public class Rule {
        // 分数规则
        public int minScore;
        public int maxScore;

        // 发射球时间间隔
        public int minShootInterval;
        public int maxShootInterval;

        // 一次发射球 1个，2个，3个，4个，5个的概率
        public int[] _shootCountProbability;

        // 发射球角度, 速度，几种球等
        private ShootRuleData shootRuleData;

        public Rule(int minScore, int maxScore, int minShootInterval, int maxShootInterval, int[] shootCountProbability, ShootRuleData shootRuleData) {
            this.minScore = minScore;
            this.maxScore = maxScore;
            this.minShootInterval = minShootInterval;
            this.maxShootInterval = maxShootInterval;
            this._shootCountProbability = shootCountProbability;
            this.shootRuleData = shootRuleData;
        }

        /// <summary>
        /// Returns a count from 1 to the array length. With weights 20, 30, 50, a roll of 35 passes
        /// 20, then 50 above it gives 2. A roll past the total returns the array length.
        /// </summary>
        public int GetRandomBallCount() {
            int randomValue = Random.Range(0, 100);
            // totalValue holds the running sum up to index i, so the first pass compares against
            // the first weight alone. An empty array throws here.
            int totalValue = _shootCountProbability[0];
            for(int i = 0; i < _shootCountProbability.Length; i++) {
                if(randomValue < totalValue){
                    return i + 1;
                }else {
                    if(i + 1 < _shootCountProbability.Length) {
                        totalValue = totalValue + _shootCountProbability[i + 1];
                    } else {
                        return _shootCountProbability.Length;
                    }
                }
            }
            return _shootCountProbability.Length;
        }

        /// <summary>
        /// velocity receives the speed whose weight the roll fell into.
        /// </summary>
        public int GetRandomShootAngle(out float velocity) {
            return shootRuleData.GetRandomShootAngle(out velocity);   
        }

    }

    private StandardGameScene _curScene;

    private Rule _curRule;

    /// <summary>
    /// GetCurRule consumes _ruleQueue. _originalRuleQueue keeps the parsed rules, in the order the
    /// sheet's keys were enumerated, so InitRule can refill it.
    /// </summary>
    private Queue<Rule> _ruleQueue = new Queue<Rule>();
    private readonly Queue<Rule> _originalRuleQueue = new Queue<Rule>();

    public GameRuleMgr(BallshootSheetData datas, ShootangleSheetData shootangleSheet, StandardGameScene curScene) {
        _curScene = curScene;


        foreach (int key in datas.key2RowDataDict.Keys) {
            BallshootRowData dataRow = datas.key2RowDataDict[key];
            
            // 分数范围
            string[] scoreRangeString = dataRow.curScore.Split('~');
            // 一次发射球个数的概率
            string[] shootRuleString = dataRow.shootRule.Split('$') ;
            // 发射间隔
            string[] shootIntervalRange = dataRow.shootInteval.Split('~');


            #region parse dataRow	
            // curScore has the form "min~max", such as "100~299"; a missing part or non-numeric
            // text makes the parse throw.
            int minScore = int.Parse(scoreRangeString[0]);
            int maxScore = int.Parse(scoreRangeString[1]);

            // Each ball-shoot key needs an angle row with the same key; otherwise this lookup
            // throws KeyNotFoundException.
            ShootangleRowData shootangleRow = shootangleSheet.key2RowDataDict[key];

            ShootRuleData shootRuleData;
            // 球的速度比例
            string[] shootSpeedStringRange = shootangleRow.speedProbability.Split('$');
            // 各个速度下的发射角度 靠左边的和靠右边的角度更多
            string[] shootRange6 = shootangleRow.shootRange6.Split('$');
            // 各个速度下的发射角度 靠左边和靠右边相同的机会
            string[] shootRange7 = shootangleRow.shootRange7.Split('$');
            // 各个速度下的发射角度 靠中间的角度更多
            string[] shootRange8 = shootangleRow.shootRange8.Split('$');


            // speedProbability has three "$" entries of "speed~weight", read in order as min,
            // middle and max. For example, "5~30$8~50$12~20" gives speeds 5, 8 and 12 with weights
            // 30, 50 and 20.
            int minSpeed = int.Parse(shootSpeedStringRange[0].Split('~')[0]);
            int middleSpeed = int.Parse(shootSpeedStringRange[1].Split('~')[0]);
            int maxSpeed = int.Parse(shootSpeedStringRange[2].Split('~')[0]);
            
            int minSpeedProbability = int.Parse(shootSpeedStringRange[0].Split('~')[1]);
            int middleSpeedProbability = int.Parse(shootSpeedStringRange[1].Split('~')[1]);
            int maxSpeedProbability = int.Parse(shootSpeedStringRange[2].Split('~')[1]);

            // Each angle string has three "$" entries of "from~to~weight". The first entry gives
            // minAngle and middleAngle, the second entry's "to" gives middleAngle2, and the third
            // entry's "to" gives maxAngle; the "from" of the last two entries is not read. For
            // example, "30~60~20$60~90~50$90~120~30" yields angles 30, 60, 90 and 120 with weights
            // 20, 50 and 30.
            int shootAngleRange6MinAngle = int.Parse(shootRange6[0].Split('~')[0]);
            int shootAngleRange6MiddleAngle = int.Parse(shootRange6[0].Split('~')[1]);
            int shootAngleRange6MiddleAngle2 = int.Parse(shootRange6[1].Split('~')[1]);
            int shootAngleRange6MaxAngle = int.Parse(shootRange6[2].Split('~')[1]);
            int shootAngleRange6MinAngleProbability = int.Parse(shootRange6[0].Split('~')[2]);
            int shootAngleRange6MiddleAngleProbability = int.Parse(shootRange6[1].Split('~')[2]);
            int shootAngleRange6MaxAngleProbability = int.Parse(shootRange6[2].Split('~')[2]);

            int shootAngleRange7MinAngle = int.Parse(shootRange7[0].Split('~')[0]);
            int shootAngleRange7MiddleAngle = int.Parse(shootRange7[0].Split('~')[1]);
            int shootAngleRange7MiddleAngle2 = int.Parse(shootRange7[1].Split('~')[1]);
            int shootAngleRange7MaxAngle = int.Parse(shootRange7[2].Split('~')[1]);
            int shootAngleRange7MinAngleProbability = int.Parse(shootRange7[0].Split('~')[2]);
            int shootAngleRange7MiddleAngleProbability = int.Parse(shootRange7[1].Split('~')[2]);
            int shootAngleRange7MaxAngleProbability = int.Parse(shootRange7[2].Split('~')[2]);

            int shootAngleRange8MinAngle = int.Parse(shootRange8[0].Split('~')[0]);
            int shootAngleRange8MiddleAngle = int.Parse(shootRange8[0].Split('~')[1]);
            int shootAngleRange8MiddleAngle2 = int.Parse(shootRange8[1].Split('~')[1]);
            int shootAngleRange8MaxAngle = int.Parse(shootRange8[2].Split('~')[1]);
            int shootAngleRange8MinAngleProbability = int.Parse(shootRange8[0].Split('~')[2]);
            int shootAngleRange8MiddleAngleProbability = int.Parse(shootRange8[1].Split('~')[2]);
            int shootAngleRange8MaxAngleProbability = int.Parse(shootRange8[2].Split('~')[2]);

            // shootRange6 becomes table A for the slow speed, shootRange7 table B for the middle
            // speed and shootRange8 table C for the fast speed.
            shootRuleData = new ShootRuleData(minSpeed,middleSpeed,maxSpeed,minSpeedProbability,middleSpeedProbability,maxSpeedProbability,
             new ShootRangeData(shootAngleRange6MinAngle, shootAngleRange6MiddleAngle, shootAngleRange6MiddleAngle2, shootAngleRange6MaxAngle, shootAngleRange6MinAngleProbability, shootAngleRange6MiddleAngleProbability, shootAngleRange6MaxAngleProbability),
             new ShootRangeData(shootAngleRange7MinAngle, shootAngleRange7MiddleAngle, shootAngleRange7MiddleAngle2, shootAngleRange7MaxAngle, shootAngleRange7MinAngleProbability, shootAngleRange7MiddleAngleProbability, shootAngleRange7MaxAngleProbability),
             new ShootRangeData(shootAngleRange8MinAngle, shootAngleRange8MiddleAngle, shootAngleRange8MiddleAngle2, shootAngleRange8MaxAngle, shootAngleRange8MinAngleProbability, shootAngleRange8MiddleAngleProbability, shootAngleRange8MaxAngleProbability)
             );

            // 几个球的概率
            int[] ballProbabilities = new int[] { int.Parse(shootRuleString[0].Split('~')[1]),
                                                  int.Parse(shootRuleString[1].Split('~')[1]),
                                                  int.Parse(shootRuleString[2].Split('~')[1]),
                                                  int.Parse(shootRuleString[3].Split('~')[1]),
                                                  int.Parse(shootRuleString[4].Split('~')[1]),
                                                };

            // 发射间隔
            int minShootInterval = int.Parse(shootIntervalRange[0]);
            // shootInteval has the form "min~max", like curScore.
            int maxShootInterval = int.Parse(shootIntervalRange[1]);

            #endregion

            // shootRule needs at least five "$" entries of "count~weight". Only each weight is
            // read, and the ball count is its position, 1 to 5.
            _originalRuleQueue.Enqueue(new Rule(minScore, maxScore, minShootInterval, maxShootInterval, ballProbabilities, shootRuleData));
        }
        
        InitRule();
    }

    /// <summary>
    /// Copies references, so the same Rule objects are reused in every game.
    /// </summary>
    private void InitRule() {
        foreach(Rule rule in _originalRuleQueue) {
            _ruleQueue.Enqueue(rule);
        }
    }

    /// <summary>
    /// Refills the queue from the parsed rules. _curRule is kept, so the next GetCurRule returns it
    /// while the score still fits and otherwise starts again from the first rule.
    /// </summary>
    public void OnGameClean() {
        _ruleQueue.Clear();
        InitRule();
    }

    /// <summary>
    /// Walks forward only: while the score is outside the current rule's range, the next queued
    /// rule replaces it and a recursive call checks it. With rules 0~99 and 100~299 and a score of
    /// 150, the first rule fails and the second is taken and returned. Rules that have been passed
    /// stay gone until OnGameClean.
    /// </summary>
    public Rule GetCurRule(int curPlayerScore) {
        if(_curRule == null) {
            // On the first call the queue must hold a rule, because Dequeue on an empty queue
            // throws InvalidOperationException.
            _curRule = _ruleQueue.Dequeue();
        }
        if(curPlayerScore >= _curRule.minScore && curPlayerScore <= _curRule.maxScore) {
            return _curRule;
        }else {
            if (_ruleQueue.Count > 0) {
                _curRule = _ruleQueue.Dequeue();
                return GetCurRule(curPlayerScore);
            } else {
                // With no rule left, null is returned and _curRule stays on the last rule tried.
                Debug.LogError("没有下一条规则了");
                return null;
            }
        }
    }
}
