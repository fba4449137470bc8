/*
 * Holds serializable MIDI data: a loader component keeps file data, which lists tracks, and each
 * track has notes, a note height override and the instrument that plays them. MidiInstrument sends
 * a note to either a Helm synth controller or a sampler, chosen by its type, after an optional
 * delay.
 */
using System;
using System.Collections.Generic;
using AudioHelm;
using EvlaLio;
using Newtonsoft.Json;
using Sanford.Multimedia.Midi;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

namespace EvlaLio.AudioStudio {
    public class MidiFileLoader : MonoBehaviour {

        public MidiFileData midiFileData;

 
    }

    [Serializable]
    public class MidiFileData {

        public List<MidiFileTrack> midiFileTracks;

        public int length = 1;
    }

    [Serializable]
    public class MidiFileTrack {
        public List<Note> notes = new List<Note>();
        public int noteHeightOverride = 0;
        public MidiInstrument instrument;

    }
    public class MidiInstrument : MonoBehaviour {
        public enum InstrumentType { Synth,Sample}
        public InstrumentType instrumentType;
        public HelmController syncInstrument;
        public Sampler samplerInstrument;
        /// <summary>
        /// This is async void, so the caller returns at once and the note sounds after delay
        /// seconds; the caller can neither await it nor catch its errors.
        /// </summary>
        public async void NoteOn(int note, float velocity, float length, float delay = 0) {
            await new WaitForSeconds(delay);
            if (instrumentType == InstrumentType.Synth) {
                syncInstrument.NoteOn(note, velocity, length);
            } else {
                // The sampler call takes no length, so length only affects the synth path.
                samplerInstrument.NoteOn(note, velocity);
            }

        }
    }
}
