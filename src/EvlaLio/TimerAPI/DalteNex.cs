/*
 * A timer that counts down from maxCountTime to zero or up from zero to maxCountTime, depending on
 * useCountDown. ActRestartCount starts it and raises evt_onTimerStart. The owner then calls
 * ActCount with each frame's delta until the end is reached, which stops the timer and raises
 * evt_onTimerFinished.
 */
using UnityEngine;
using UnityEngine.Events;

namespace EvlaLio.TimerAPI
{
    [System.Serializable]
    public class DalteNex
    {
        [Tooltip("使用倒计时")]
        public bool useCountDown = true;
        [Tooltip("计时时间(如:冷却时间, 读条时间)")]
        public float maxCountTime = 1;
        private float _timerValue = 0;

        public UnityEvent evt_onTimerStart;
        public UnityEvent evt_onTimerFinished;

        public bool isTimerRuning { get; private set; }
        /// <summary>
        /// When stopped, the timer reports its finished state: 0 for a countdown and maxCountTime
        /// when counting up. While running a countdown with maxCountTime 3 and 1.5 left,
        /// timerValue_fill gives 0.5. A maxCountTime of 0 makes both fill values divide by zero.
        /// </summary>
        public float timerValue { get { if (isTimerRuning) { return _timerValue; } else { if (useCountDown) { return 0; } else return maxCountTime; } } }
        /// <summary>
        /// 计时器的当前值/计时器的最大值 (0 ~ 1f)<br></br>
        /// 未开始时倒计时返回 0, 正计时返回 1
        /// </summary>
        public float timerValue_fill { get { if (!isTimerRuning) return useCountDown ? 0 : 1f; return _timerValue / maxCountTime; } }
        /// <summary>
        /// 计时器反向的当前值/计时器的最大值 (0f ~ 1f)<br></br>
        /// 未开始时倒计时返回 1, 正计时返回 0
        /// </summary>
        public float timerValue_fill_revert { get { if (!isTimerRuning) return useCountDown ? 1f : 0; return (maxCountTime - _timerValue) / maxCountTime; } }

        /// <summary>
        /// 重新启动计时器
        /// </summary>
        public void ActRestartCount() { isTimerRuning = true; if (useCountDown) { _timerValue = maxCountTime; } else { _timerValue = 0; }; evt_onTimerStart.Invoke(); }

        /// <summary>
        /// 强制关闭计时器
        /// </summary>
        public void ActForceStop() { isTimerRuning = false; }

        /// <summary>
        /// 计时器运行周期刷新
        /// </summary>
        /// <param name="deltaTime"></param>
        /// <param name="multiply">乘算</param>
        public void ActCount(float deltaTime, float multiply = 1f)
        {
            // ActCount does not check isTimerRuning, so callers guard it as StopingMachine and
            // Store do; otherwise each further call raises evt_onTimerFinished again.
            if (useCountDown)
            {
                _timerValue -= deltaTime * multiply;
                // Overshoot is not clamped: 0.2 left minus a 0.5 step leaves -0.3, which
                // timerValue hides once the timer has stopped.
                if (_timerValue <= 0)
                {
                    isTimerRuning = false;
                    evt_onTimerFinished.Invoke();
                }
            }
            else
            {
                _timerValue += deltaTime * multiply;
                if (_timerValue >= maxCountTime)
                {
                    isTimerRuning = false;
                    evt_onTimerFinished.Invoke();
                }
            }
        }

        public void ActCutTime(float value)
        {
        }
        public void ActCutTime_MaxFill(float value)
        {
        }
        public void ActCutTime_CurrentFill(float value)
        {
        }
    }

}
