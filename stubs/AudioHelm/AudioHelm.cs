// Stand-in of the AudioHelm synth (AudioHelm): makes no sound, logs and records every note it is asked to play.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AudioHelm
{
    [Serializable]
    public class Note
    {
        public int note;
        public float start;
        public float end;
        public float velocity = 1f;
    }

    public class PlayedNote
    {
        public string instrument;
        public int note;
        public float velocity;
        public float length; // seconds; 0 for the sampler, which takes none
        public float time;   // Time.time when it was asked
        public override string ToString() => $"{time:0.00}s {instrument}: note {note} vel {velocity:0.00} len {length:0.00}";
    }

    public class HelmController : MonoBehaviour
    {
        // Every note any instrument was asked to play since the last Player.Reset.
        public static readonly List<PlayedNote> Played = new List<PlayedNote>();
        static HelmController() { Player.Resetting += () => Played.Clear(); }

        public void NoteOn(int note, float velocity = 1f, float length = 0f) => Record(this, note, velocity, length);

        internal static void Record(MonoBehaviour by, int note, float velocity, float length)
        {
            var p = new PlayedNote { instrument = by.name, note = note, velocity = velocity, length = length, time = Time.time };
            Played.Add(p);
            Debug.Log("AudioHelm " + p);
        }
    }

    public class Sampler : MonoBehaviour
    {
        public void NoteOn(int note, float velocity = 1f) => HelmController.Record(this, note, velocity, 0f);
    }
}
