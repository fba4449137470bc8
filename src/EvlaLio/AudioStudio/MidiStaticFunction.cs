using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using AudioHelm;
using Sanford.Multimedia.Midi;
using System;
using System.IO;

namespace EvlaLio.AudioStudio
{
    /// <summary>
    /// Turns a MIDI stream into MidiFileData in units of 4 per quarter note.
    /// </summary>
    public static class MidiStaticFunction
    {
        //=================Function for Point================
        public static MidiFileData LoadMidiFileData(UnityEngine.Object midiObject)
        {
            return LoadMidiFileData("");
        }
        public static MidiFileData LoadMidiFileData(string filePath)
        {
            // Opening the file throws if the path cannot be read. The file is closed once read.
            using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                return MidiStaticFunction.ReadMidiFile(stream);
        }

        public static MidiFileData ReadMidiFile(Stream midiStream)
        {
            MidiFileData midiFileData = new MidiFileData();
            Sequence sequence = new Sequence(midiStream);
            // Ticks scaled to units. With Division 480, 1920 ticks give 16 units.
            midiFileData.length = 4 * sequence.GetLength() / sequence.Division;
            midiFileData.midiFileTracks = new List<MidiFileTrack>();
            foreach (Track track in sequence)
            {
                MidiFileTrack midiFileTrack = new MidiFileTrack();
                MidiStaticFunction.ReadMidiTrack(midiFileTrack, track, sequence.Division);
                // Tracks with no completed notes are left out, which shifts the indices of the
                // later tracks.
                if (midiFileTrack.notes != null && midiFileTrack.notes.Count != 0)
                {
                    midiFileData.midiFileTracks.Add(midiFileTrack);
                }
            }
            return midiFileData;
        }
        public static void ReadMidiTrack(MidiFileTrack midiFileTrack, Track midiTrack, int sequencerDivision)
        {
            // Per pitch, the start time and velocity of a note-on still waiting for its note-off.
            Dictionary<int, float> dictionary = new Dictionary<int, float>();
            Dictionary<int, float> dictionary2 = new Dictionary<int, float>();
            for (int i = 0; i < midiTrack.Count; i++)
            {
                MidiEvent midiEvent = midiTrack.GetMidiEvent(i);
                if (midiEvent.MidiMessage.GetBytes().Length >= 3)
                {
                    // Status bytes are compared whole, so only note events on the first MIDI
                    // channel match; other channels are ignored.
                    byte b = (byte)(midiEvent.MidiMessage.GetBytes()[0] & 255);
                    byte b2 = (byte)(midiEvent.MidiMessage.GetBytes()[1] & 255);
                    byte b3 = (byte)(midiEvent.MidiMessage.GetBytes()[2] & 255);
                    // Same unit as the file length. At Division 480, tick 240 gives 2.
                    float num = 4f * (float)midiEvent.AbsoluteTicks / (float)sequencerDivision;
                    // A note-on with velocity 0 counts as a note-off, as MIDI allows.
                    if (b == 128 || (b == 144 && b3 == 0))
                    {
                        // A note-off with no pending note-on for that pitch is ignored.
                        if (dictionary.ContainsKey((int)b2))
                        {
                            Note note = new Note();
                            note.note = b2;
                            note.start = dictionary[(int)b2];
                            note.end = num;
                            note.velocity = dictionary2[(int)b2];
                            // Notes are appended when they end; the list is put in start order
                            // after the last event, as MidiMusic reads it.
                            midiFileTrack.notes.Add(note);
                            dictionary.Remove((int)b2);
                            dictionary2.Remove((int)b2);
                        }
                    }
                    else if (b == 144)
                    {
                        // A second note-on for the same pitch replaces the pending start; the
                        // earlier one never becomes a note.
                        dictionary[(int)b2] = num;
                        // Velocity 127 maps to 1, 64 to about 0.5.
                        dictionary2[(int)b2] = Mathf.Min(1f, (float)b3 / 127f);
                    }
                }
            }
            midiFileTrack.notes.Sort((x, y) => x.start.CompareTo(y.start));
        }
    }
}
