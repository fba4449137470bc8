using System;
using System.IO;
using EvlaLio.Games.YI2048;
using Host;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>One start of the host's scene on a fresh world: its own data folder, a fixed seed.</summary>
    public sealed class Play : IDisposable
    {
        public readonly string Dir;
        public readonly Session Session;
        readonly bool keepDir;

        public Play(int seed = 1, string dir = null, string scene = "game")
        {
            keepDir = dir != null;
            Dir = dir ?? Path.Combine(Path.GetTempPath(), "game2048-" + Guid.NewGuid().ToString("N"));
            Session = new Session(new HostOptions { Seed = seed, DataDir = Dir, Scene = scene });
        }

        /// <summary>A new game started from the new-game panel, the tutorial closed.</summary>
        public static Play Started(int seed = 1, string dir = null)
        {
            var play = new Play(seed, dir);
            play.Do("click btn_start");
            play.Do("click btn_tutorial_finish");
            return play;
        }

        public GameManager Manager => GameManager.instance;

        /// <summary>Runs one host command and returns what it printed.</summary>
        public string Do(string command) => Session.Execute(command);

        public void Dispose()
        {
            Session.Dispose();
            Player.Reset(Dir, 0);
            if (!keepDir) try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }
}
