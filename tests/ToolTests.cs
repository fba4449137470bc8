using EvlaLio.ExpAPI;
using EvlaLio.FactorySystem;
using EvlaLio.Games.YI2048;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ToolTests
    {
        [Fact]
        public void LevelCurve_GivesLevelRangeAndExpWithinLevel()
        {
            using var world = new World();
            var handler = new EILevelHandler();
            Assert.Equal(1, handler.GetLevelFromExp(0));
            Assert.Equal(1, handler.GetLevelFromExp(799));
            Assert.Equal(2, handler.GetLevelFromExp(800));
            Assert.Equal(3, handler.GetLevelFromExp(2600));
            Assert.Equal(new Vector2Int(0, 800), handler.GetLevelRange(1));
            Assert.Equal(new Vector2Int(800, 2600), handler.GetLevelRange(2));

            handler.SetExp_WithoutNotice(2, 100);
            Assert.Equal(900, handler.sumExp);
            Assert.Equal(2, handler.currentLevel);
            Assert.Equal(100, handler.currentExp);
            Player.Run(0.5f);

            // The shown value follows the total over 0.2 s.
            handler.AddExp(1800);
            Assert.Equal(900, handler.sumExp_Smooth);
            Player.Run(0.5f);
            Assert.Equal(2700, handler.sumExp_Smooth);
            Assert.Equal(3, handler.currentLevel);
            Assert.Equal(100, handler.currentExp);
            Assert.Equal(100f / 2800f, handler.currentExp_nomalized_smooth, 3);
        }

        [Fact]
        public void Timers_CountDownAndUpToTheirFinishEvent()
        {
            using var world = new World();
            var holder = new GameObject("timers");
            holder.SetActive(false);
            var timer = holder.AddComponent<StopingMachine>().workingTimer;
            int finished = 0;
            timer.evt_onTimerFinished.AddListener(() => finished++);
            Assert.Equal(1f, timer.timerValue_fill_revert);

            timer.ActRestartCount();
            Assert.Equal(3f, timer.timerValue);
            timer.ActCount(1.5f);
            Assert.Equal(0.5f, timer.timerValue_fill, 3);
            Assert.Equal(0.5f, timer.timerValue_fill_revert, 3);
            timer.ActCount(1f, 2f);
            Assert.Equal(1, finished);
            Assert.False(timer.isTimerRuning);
            Assert.Equal(0f, timer.timerValue);

            var capital = holder.AddComponent<GameManager>().capitalTimer;
            capital.useCountDown = false;
            capital.maxCountTime = 2;
            int started = 0;
            capital.evt_onTimerStart.AddListener(() => started++);
            capital.ActRestartCount();
            Assert.Equal(1, started);
            Assert.False(capital.ActCount(0.5f));
            Assert.Equal(0.25f, capital.timerValue_fill, 3);
            Assert.True(capital.ActCount(1.5f));
            Assert.Equal(2f, capital.timerValue);
            Assert.Equal(0f, capital.timerValue_fill_revert);
        }
    }
}
