/*
 * Turns a MIDI file or stream into MidiFileData using the Sanford Sequence reader. ReadMidiFile
 * passes each track to ReadMidiTrack, which pairs note-on and note-off events into notes timed at
 * 4 units per quarter note. It keeps only tracks that end up with notes and records the overall
 * length on the same scale.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using AudioHelm;
using Sanford.Multimedia.Midi;
using System;
using System.IO;

namespace EvlaLio.AudioStudio
{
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
            // Same scale as the note times: 4 units per quarter note, with Division giving the
            // ticks per quarter note.
            midiFileData.length = 4 * sequence.GetLength() / sequence.Division;
            midiFileData.midiFileTracks = new List<MidiFileTrack>();
            foreach (Track track in sequence)
            {
                MidiFileTrack midiFileTrack = new MidiFileTrack();
                MidiStaticFunction.ReadMidiTrack(midiFileTrack, track, sequence.Division);
                // Because empty tracks are dropped, MidiMusic's track indexes count only tracks
                // that have notes.
                if (midiFileTrack.notes != null && midiFileTrack.notes.Count != 0)
                {
                    midiFileData.midiFileTracks.Add(midiFileTrack);
                }
            }
            return midiFileData;
        }
        public static void ReadMidiTrack(MidiFileTrack midiFileTrack, Track midiTrack, int sequencerDivision)
        {
            // Open notes keyed by pitch: a start time and a velocity wait here until the matching
            // note-off.
            Dictionary<int, float> noteStarts = new Dictionary<int, float>();
            Dictionary<int, float> noteVelocities = new Dictionary<int, float>();
            for (int i = 0; i < midiTrack.Count; i++)
            {
                MidiEvent midiEvent = midiTrack.GetMidiEvent(i);
                // Shorter messages carry no pitch and velocity pair, so they are passed over.
                if (midiEvent.MidiMessage.GetBytes().Length >= 3)
                {
                    byte status = (byte)(midiEvent.MidiMessage.GetBytes()[0] & 255);
                    byte pitch = (byte)(midiEvent.MidiMessage.GetBytes()[1] & 255);
                    byte velocity = (byte)(midiEvent.MidiMessage.GetBytes()[2] & 255);
                    // Example: with Division 480, an event at tick 960 lands at 8.0, two quarter
                    // notes in.
                    float time = 4f * midiEvent.AbsoluteTicks / sequencerDivision;
                    // 128 and 144 are the MIDI Note Off and Note On status bytes for the first
                    // channel. A Note On with velocity 0 counts as Note Off, as MIDI allows.
                    // Status bytes of other channels match neither test.
                    if (status == 128 || (status == 144 && velocity == 0))
                    {
                        // A note-off with no open note of that pitch is ignored.
                        if (noteStarts.ContainsKey(pitch))
                        {
                            Note note = new Note();
                            note.note = pitch;
                            note.start = noteStarts[pitch];
                            note.end = time;
                            note.velocity = noteVelocities[pitch];
                            // Notes are appended when they end; the list is put in start order
                            // after the last event, as MidiMusic reads it.
                            midiFileTrack.notes.Add(note);
                            noteStarts.Remove(pitch);
                            noteVelocities.Remove(pitch);
                        }
                    }
                    else if (status == 144)
                    {
                        // A second note-on for a pitch that is still open replaces the earlier
                        // start. Notes still open at the end of the track are never added.
                        noteStarts[pitch] = time;
                        // Velocity is scaled to the range 0 to 1: 100 gives about 0.787.
                        noteVelocities[pitch] = Mathf.Min(1f, velocity / 127f);
                    }
                }
            }
            // List.Sort is not stable, so notes with equal starts may come out in any order.
            midiFileTrack.notes.Sort((x, y) => x.start.CompareTo(y.start));
        }
    }
}
