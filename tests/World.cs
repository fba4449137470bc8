using System;
using System.IO;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>A fresh engine world for one test: its own data folder and a fixed seed.</summary>
    public sealed class World : IDisposable
    {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "game2048-" + Guid.NewGuid().ToString("N"));

        public World(int seed = 1)
        {
            Directory.CreateDirectory(Dir);
            Player.Reset(Dir, seed);
        }

        public void Dispose()
        {
            Player.Reset(Dir, 0);
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }
}
