/*
 * Plays notes from loaded MIDI data through a list of instruments, in two independent modes. Step
 * play moves one window per call: Act_StepPlay finds the next one-unit window that holds notes,
 * sends them to NoteOn, and stores its place in noteStartIndex and trackNoteIndexs, so repeated
 * calls walk through the piece. Time play runs from Update while isTimePlaying is set:
 * playingTimeLine advances by elapsed time, and the notes whose start falls in each frame's span
 * are played, with positions kept in trackNoteIndexs_timePlay. Both modes add the same pitch
 * offsets, and starting time play also zeroes noteStartIndex. When a step pass ends, OnSetpPlayEnd
 * moves noteHeight_Offset to the next value in heightOffsetMaps.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using AudioHelm;
using Sanford.Multimedia.Midi;
using System;
using Random = UnityEngine.Random;
using EvlaLio.Plugins;

namespace EvlaLio.AudioStudio
{
    public class MidiMusic : MonoBehaviour
    {
        //乐器库
        public List<MidiInstrument> instruments;
        private MidiFileLoader _midiFileLoader;
        public MidiFileLoader midiFileLoader
        {
            get
            {
                // Unity's object check treats a destroyed component as missing, so the lookup also
                // repeats in that case. GetComponentInChildren checks this object first, then its
                // children.
                if (!_midiFileLoader)
                {
                    _midiFileLoader = GetComponentInChildren<MidiFileLoader>();
                }
                return _midiFileLoader;
            }
            set
            {
                _midiFileLoader = value;
            }
        }
        /// <summary>
        /// Reads through midiFileLoader on every access, so it always follows whatever data the
        /// loader holds now.
        /// </summary>
        public MidiFileData midiFileData
        {
            get
            {
                return midiFileLoader.midiFileData;
            }
        }
        //======================Melody Method======================
        //有效轨道数
        public int effectiveTrack
        {
            get
            {
                // Counts tracks that exist and hold at least one note. Data from ReadMidiFile has
                // already dropped empty tracks, so for that data this equals midiFileTracks.Count.
                int trackCount = 0;
                foreach (var item in this.midiFileData.midiFileTracks)
                {
                    if (item != null && item.notes.Count != 0)
                    {
                        trackCount++;
                    }
                }
                return trackCount;
            }
        }
        //轨道
        public List<MidiFileTrack> midiFileTracks
        {
            get
            {
                return this.midiFileData.midiFileTracks;
            }
        }
        //轨道的音高偏移
        public int noteHeight_Override;
        /// <summary>
        /// Semitones added to every note's MIDI pitch, together with noteHeight_Override and the
        /// track's own override. OnSetpPlayEnd and ResetOffsetIndex overwrite it.
        /// </summary>
        public int noteHeight_Offset;
        public bool stepLoop = false;

        //音律轨道控制
        public bool useMelodyTrack = true;
        /// <summary>
        /// Index into midiFileTracks. With data from ReadMidiFile, empty tracks are already gone,
        /// so 1 means the second track that has notes, not the file's second track.
        /// </summary>
        public int melodyTrack = 1;
        //开始播放的位置
        public int noteStartIndex = 0;
        //记录当前播放轨道的进度
        public List<int> trackNoteIndexs = new List<int>();
        //====================组合控制===============
        //偏移参数区
        public bool useHeightOffsetMapAfterLoop_stepPlay = true;
        /// <summary>
        /// Position in heightOffsetMaps used at the next pass end. It runs from 0 to
        /// heightOffsetMaps.Count, where Count means a return to no offset; a larger value makes
        /// the list indexer throw.
        /// </summary>
        public int heightOffsetMapIndex;
        /// <summary>
        /// With the default {1, 2, -1}, successive pass ends set noteHeight_Offset to 1, 2, -1, 0,
        /// then 1 again.
        /// </summary>
        public List<int> heightOffsetMaps = new List<int>() { 1, 2, -1 };
        public UnityEvent evt_onStepPlayEnd;
        ////播放当前step
        public void Act_StepPlay()
        {
            // One-track stepping is paced by the melody track and plays the other tracks alongside
            // it; the other branch steps through all tracks together.
            if (this.useMelodyTrack)
            {
                this.Act_StepPlayOneTrackByNote(this.melodyTrack);
            }
            else
            {
                this.Act_StepPlayAllTrackByNote();
            }
        }
        //按选中的轨道播放
        public void Act_StepPlayOneTrackByNote(int melodyTrackIndex)
        {
            // An out-of-range melody track plays nothing and leaves every index untouched.
            if (melodyTrackIndex >= this.midiFileTracks.Count)
            {
                return;
            }
            // Pads trackNoteIndexs with zeros so that tracks added since the last reset can be
            // indexed.
            AlignTrackIndex_StepPlay();
            if (this.midiFileTracks[melodyTrackIndex] != null)
            {
                var i = melodyTrackIndex;
                var track = this.midiFileTracks[i];
                var trackNoteIndex = this.trackNoteIndexs[i];
                var notes = track.notes;
                // Example: pitch 60, with both overrides at 0 and a map offset of 2, sounds as 62.
                int noteHeightOffset = this.noteHeight_Override + this.noteHeight_Offset + track.noteHeightOverride;
                // Tracks share instruments round-robin: with 3 instruments, track 4 uses
                // instrument 1. An empty instruments list makes this modulo throw
                // DivideByZeroException.
                int instrumentIndex = i % this.instruments.Count;
                int noOutputNoteCount = 0;
                // Searches the windows [iStart, iStart + 0.99) forward from noteStartIndex for the
                // first one that holds a melody note; 99999 caps the search.
                for (int iStart = noteStartIndex; iStart < 99999; iStart++)
                {
                    bool notePlayed = false;
                    for (int j = trackNoteIndex; j < notes.Count; j++)
                    {
                        var note = notes[j];
                        // A note that starts before the window was passed over, and it is skipped
                        // without sounding.
                        if (note.start < iStart)
                        {
                            trackNoteIndexs[i]++;
                        }
                        else if (note.start >= iStart && note.start < iStart + 0.99f)
                        {
                            // A missing or destroyed instrument still uses up the note, so that
                            // note is dropped rather than retried.
                            if (this.instruments[instrumentIndex])
                            {
                                // Passes the note's length and its start offset within the window,
                                // each multiplied by 0.2.
                                this.instruments[instrumentIndex].NoteOn(note.note + noteHeightOffset, note.velocity, (note.end - note.start) * 0.2f, (note.start - iStart) * 0.2f);
                            }
                            trackNoteIndexs[i]++;
                            notePlayed = true;
                        }
                        else
                        {
                            // Notes are sorted by start, so the first note past the window ends
                            // this track's scan.
                            break;
                        }
                    }
                    // The notes still ahead after this window. The pass ends in the call that
                    // plays its last note.
                    noOutputNoteCount = notes.Count - trackNoteIndexs[i];
                    if (noOutputNoteCount <= 0)
                    {
                        // Listeners run before the loop reset below. The all-track path does the
                        // opposite and resets first.
                        OnSetpPlayEnd();
                        if (this.stepLoop)
                        {
                            this.noteStartIndex = 0;
                            StepPlay_ResetIndex();
                        }
                        break;
                    }
                    else if (notePlayed)
                    {
                        // Keeps the window just played as the start. Its notes are already behind
                        // trackNoteIndexs, so the next call moves on. Example: with melody notes
                        // at 3 and 5, the first call plays window 3, and the second plays window 5
                        // and ends the pass.
                        noteStartIndex = iStart;
                        break;
                    }
                }
            }
            // The other tracks play only the notes in the single window at noteStartIndex, which
            // after a normal step is the window the melody just played. They do not drive the
            // search.
            for (int i = 0; i < this.midiFileTracks.Count; i++)
            {
                if (i == melodyTrackIndex)
                {
                    continue;
                }
                var track = this.midiFileTracks[i];
                var trackNoteIndex = this.trackNoteIndexs[i];
                var notes = track.notes;
                int noteHeightOffset = this.noteHeight_Override + this.noteHeight_Offset + track.noteHeightOverride;
                int instrumentIndex = i % this.instruments.Count;
                int iStart = noteStartIndex;
                for (int j = trackNoteIndex; j < notes.Count; j++)
                {
                    var note = notes[j];
                    if (note.start < iStart)
                    {
                        trackNoteIndexs[i]++;
                    }
                    else if (note.start >= iStart && note.start < iStart + 0.99f)
                    {
                        if (this.instruments[instrumentIndex])
                        {
                            this.instruments[instrumentIndex].NoteOn(note.note + noteHeightOffset, note.velocity, (note.end - note.start) * 0.2f, (note.start - iStart) * 0.2f);
                        }
                        trackNoteIndexs[i]++;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }
        //播放所有轨道
        public void Act_StepPlayAllTrackByNote()
        {
            AlignTrackIndex_StepPlay();
            List<Note> notesToDebug = new List<Note>();
            // Each window scans every track, and the first window in which any note sounds ends
            // this call.
            for (int iStart = this.noteStartIndex; iStart < 99999; iStart++)
            {
                // Reset for every window, as in the single-track path.
                int noOutputNoteCount = 0;
                for (int i = 0; i < this.midiFileTracks.Count; i++)
                {
                    var track = this.midiFileTracks[i];
                    var trackNoteIndex = this.trackNoteIndexs[i];
                    var notes = track.notes;
                    int instrumentIndex = i % this.instruments.Count;
                    int noteHeightOffset = this.noteHeight_Override + this.noteHeight_Offset + track.noteHeightOverride;
                    for (int j = trackNoteIndex; j < notes.Count; j++)
                    {
                        var note = notes[j];
                        if (note.start < iStart)
                        {
                            trackNoteIndexs[i]++;
                        }
                        else if (note.start >= iStart && note.start < iStart + 0.99f)
                        {
                            // Gathers the notes played during this call; a non-empty list marks
                            // that a window produced sound.
                            notesToDebug.Add(note);
                            if (this.instruments[instrumentIndex])
                            {
                                this.instruments[instrumentIndex].NoteOn(note.note + noteHeightOffset, note.velocity, (note.end - note.start) * 0.2f, (note.start - iStart) * 0.2f);
                            }
                            trackNoteIndexs[i]++;
                        }
                        else
                        {
                            break;
                        }
                    }
                    // Sum of unplayed notes over all tracks; zero means every track is exhausted.
                    noOutputNoteCount += notes.Count - trackNoteIndexs[i];
                }
                if (noOutputNoteCount <= 0)
                {
                    // Resets before raising the end event, so when looping, listeners see indexes
                    // that are already rewound.
                    if (this.stepLoop)
                    {
                        this.noteStartIndex = 0;
                        StepPlay_ResetIndex();
                    }
                    OnSetpPlayEnd();
                    break;
                }
                else if (notesToDebug.Count != 0)
                {
                    // Unlike the one-track path, the next search starts after the played window.
                    noteStartIndex = iStart + 1;
                    break;
                }
            }
        }

        private void AlignTrackIndex_StepPlay()
        {
            // Only grows the list. Existing positions are kept, and entries beyond the track count
            // stay.
            if (this.trackNoteIndexs.Count < midiFileTracks.Count)
            {
                int addCount = midiFileTracks.Count - trackNoteIndexs.Count;
                for (int i = 0; i < addCount; i++)
                {
                    this.trackNoteIndexs.Add(0);
                }
            }
        }

        private void OnSetpPlayEnd()
        {

            // Listeners run before the offset changes, so they read the offset of the pass that
            // just ended.
            this.evt_onStepPlayEnd?.Invoke();
            // An index equal to Count is the extra step that returns to no offset.
            if (this.heightOffsetMapIndex == this.heightOffsetMaps.Count)
            {
                this.noteHeight_Offset = 0;
                heightOffsetMapIndex = 0;
            }
            else
            {
                this.noteHeight_Offset = this.heightOffsetMaps[this.heightOffsetMapIndex];
                this.heightOffsetMapIndex++;
            }
        }
        public void StepPlay_ResetIndex()
        {
            // Without data, noteStartIndex and the indexes keep their values.
            if (midiFileData == null)
            {
                return;
            }
            noteStartIndex = 0;
            if (this.trackNoteIndexs == null)
            {
                this.trackNoteIndexs = new List<int>();
            }
            // Rebuilds one zero per current track and drops entries for tracks that no longer
            // exist.
            this.trackNoteIndexs.Clear();
            foreach (var item in midiFileTracks)
            {
                this.trackNoteIndexs.Add(0);
            }
        }
        public void ResetOffsetIndex()
        {
            this.heightOffsetMapIndex = 0;
            this.noteHeight_Offset = 0;
        }


        //========================TimePlay Method========================
        //播放控制
        public float playingTimeLine { get; private set; }
        public bool isTimePlaying { get; private set; }
        //bpm
        public bool loop_timeplay = true;
        public bool useHeightOffsetMapAfterLoop_timePlay = true;
        public int bpm = 120;
        //步频
        public float timeUnit
        {
            get
            {
                // Steps per second: bpm / 60 beats per second times 4 units per beat, so 120 bpm
                // gives 8. ReadMidiTrack puts a quarter note at 4 units, so playingTimeLine uses
                // the same units as note.start.
                return (bpm / 60f * 4.0f) + 0;
            }
        }
        /// <summary>
        /// Per-track position of the next unread note for time play. It is kept apart from
        /// trackNoteIndexs, so the two modes keep their own note positions.
        /// </summary>
        public List<int> trackNoteIndexs_timePlay = new List<int>();
        public void Act_TimePlayStart()
        {
            this.isTimePlaying = true;
            playingTimeLine = 0;
            TimePlay_ResetIndex();
            TimePlay_AlignTrackIndex();
        }
        public void Act_TimePlayEnd()
        {
            isTimePlaying = false;
            playingTimeLine = 0;
        }
        public void TimePlay_ResetIndex()
        {
            if (midiFileData == null)
            {
                return;
            }
            // Shared with step play: starting time play rewinds step play's search window, but not
            // its per-track note positions.
            noteStartIndex = 0;
            if (this.trackNoteIndexs_timePlay == null)
            {
                this.trackNoteIndexs_timePlay = new List<int>();
            }
            this.trackNoteIndexs_timePlay.Clear();
            foreach (var item in midiFileTracks)
            {
                this.trackNoteIndexs_timePlay.Add(0);
            }
        }
        private void TimePlay_AlignTrackIndex()
        {
            if (this.trackNoteIndexs_timePlay.Count < midiFileTracks.Count)
            {
                int addCount = midiFileTracks.Count - trackNoteIndexs_timePlay.Count;
                for (int i = 0; i < addCount; i++)
                {
                    this.trackNoteIndexs_timePlay.Add(0);
                }
            }
        }

        private void TimePlay()
        {
            float timeLineBegin = playingTimeLine;
            // At 120 bpm and 60 frames per second, this advances about 0.133 units per frame.
            playingTimeLine += Time.deltaTime * timeUnit;
            float timeLineEnd = playingTimeLine;
            //播放时间区间为 timeLineBegin ~ timeLineEnd
            int noOutputNoteCount = 0;
            for (int i = 0; i < this.midiFileTracks.Count; i++)
            {
                var track = this.midiFileTracks[i];
                var trackNoteIndex = this.trackNoteIndexs_timePlay[i];
                var notes = track.notes;
                int noteHeightOffset = this.noteHeight_Override + this.noteHeight_Offset + track.noteHeightOverride;
                int instrumentIndex = i % this.instruments.Count;

                for (int j = trackNoteIndex; j < notes.Count; j++)
                {
                    var note = notes[j];
                    // Only notes left behind by an earlier frame start before the span; they are
                    // skipped without sounding.
                    if (note.start < timeLineBegin)
                    {
                        trackNoteIndexs_timePlay[i]++;
                    }
                    else if (note.start >= timeLineBegin && note.start < timeLineEnd)
                    {
                        if (this.instruments[instrumentIndex])
                        {
                            // The last argument is the note's offset from the start of this
                            // frame's span, multiplied by 0.2.
                            this.instruments[instrumentIndex].NoteOn(note.note + noteHeightOffset, note.velocity, (note.end - note.start) * 0.2f, (note.start - timeLineBegin) * 0.2f);
                        }
                        trackNoteIndexs_timePlay[i]++;
                    }
                    else
                    {
                        break;
                    }
                }
                noOutputNoteCount += notes.Count - trackNoteIndexs_timePlay[i];
            }
            // The repeat or stop happens on the frame the last note starts. It does not wait for
            // that note to end or for midiFileData.length.
            if (noOutputNoteCount <= 0)
            {
                if (this.loop_timeplay)
                {
                    // Looping restarts the timeline at 0 and rebuilds the indexes.
                    this.Act_TimePlayStart();
                }
                else
                {
                    this.Act_TimePlayEnd();
                }
            }
        }

        //========================Unity========================
        // Start is called before the first frame update
        private void Start()
        {
            // Builds the step indexes and clears the offset cycle before any step is played.
            this.StepPlay_ResetIndex();
            this.ResetOffsetIndex();
        }

        // Update is called once per frame
        private void Update()
        {
            if (this.isTimePlaying)
            {
                TimePlay();
            }
        }
    }
}
