/*
 * A serializable timer that counts down from maxCountTime to 0, or up from 0 to maxCountTime, and
 * moves only when its owner calls ActCount. ActRestartCount starts or restarts it and raises
 * evt_onTimerStart; the ActCount call that finishes it stops it and raises evt_onTimerFinished.
 * The read-only values report the raw time and its fraction of maxCountTime. While stopped, they
 * report the finished end of the range.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace EvlaLio.Plugins
{
    [Serializable]
    public class DalteNex
    {
        public bool isTimerRuning { get; private set; }
        [Tooltip("使用倒计时")]
        public bool useCountDown = true;
        [Tooltip("计时时间(如:冷却时间, 读条时间)")]
        public float maxCountTime = 1.0f;
        private float _timerValue;
        public float timerValue
        {
            get
            {
                // Stopped reads as finished: 0 when counting down, maxCountTime when counting up.
                // This also hides any overshoot left by the finishing ActCount step.
                if (!this.isTimerRuning)
                {
                    if (useCountDown)
                    {
                        return 0;
                    }
                    else
                    {
                        return this.maxCountTime;
                    }
                }
                else
                {
                    return this._timerValue;
                }
            }
        }
        public float timerValue_fill
        {
            get
            {
                if (!this.isTimerRuning)
                {
                    if (this.useCountDown)
                    {
                        return 0;
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    // Example: max 2 s counting down, 0.5 s in, gives value 1.5, fill 0.75 and a
                    // timerValue_fill_revert of 0.25.
                    return this._timerValue / this.maxCountTime;
                }

            }
        }
        public float timerValue_fill_revert
        {
            get
            {
                if (!this.isTimerRuning)
                {
                    if (this.useCountDown)
                    {
                        return 1;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    // Complement of timerValue_fill, so it rises when counting down and falls when
                    // counting up.
                    return (this.maxCountTime - this._timerValue) / this.maxCountTime;
                }
            }
        }

        public UnityEvent evt_onTimerStart;
        public UnityEvent evt_onTimerFinished;

        /// <summary>
        /// A call during a run starts over from the beginning of the range rather than resuming.
        /// </summary>
        public void ActRestartCount()
        {
            this.isTimerRuning = true;
            if (this.useCountDown)
            {
                this._timerValue = this.maxCountTime;
            }
            else
            {
                this._timerValue = 0;
            }
            this.evt_onTimerStart.Invoke();
        }
        public void ActForceStop()
        {
            // Stops without raising evt_onTimerFinished; reads then report the finished end of the
            // range.
            this.isTimerRuning = false;
        }
        /// <summary>
        /// Counts only while the timer is running: the call that reaches the limit returns true and
        /// invokes evt_onTimerFinished once; later calls return false until ActRestartCount.
        /// </summary>
        public bool ActCount(float deltaTime,float multiply = 1.0f)
        {
            if (!this.isTimerRuning)
            {
                return false;
            }
            if (this.useCountDown)
            {
                // multiply scales the elapsed time; a value of 2 finishes in half the real time.
                this._timerValue -= deltaTime * multiply;
                if (this._timerValue <= 0)
                {
                    this.isTimerRuning = false;
                    this.evt_onTimerFinished.Invoke();
                    return true;
                }
            }
            else
            {
                this._timerValue += deltaTime * multiply;
                if (this._timerValue >= this.maxCountTime)
                {
                    this.isTimerRuning = false;
                    this.evt_onTimerFinished.Invoke();
                    return true;
                }
            }
            return false;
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
