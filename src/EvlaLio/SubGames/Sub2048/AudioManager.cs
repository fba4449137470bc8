/*
 * Plays the 2048 sub-game's audio. One source plays background clips and another plays effect
 * clips, each picked by list index and wrapped when the index runs past the list. It also steps
 * through a list of MIDI tracks. When the current track reports that its step play has ended, the
 * manager selects the next track and raises its own event. Preview mode also starts time-based
 * playback of the selected track and keeps it running across track changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace EvlaLio.SubGames.Sub2048 
{
    using AudioStudio;
    public class AudioManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake to the manager that woke most recently; AudioQuickPlayer reaches the
        /// manager through it.
        /// </summary>
        public static AudioManager instance;
        public AudioSource audio_bgm;
        public AudioSource audio_effct;
        public List<AudioClip> bgms;
        public List<AudioClip> effects;
        public List<MidiMusic> midiMusics;
        public int currentMidiMusicIndex;
        public UnityEvent evt_onNotePlayEnd;
        public bool isPreview = false;
        private void Awake()
        {
            instance = this;
        }
        void Start()
        {
            SetMidiMusic(0);
            // Every track reports to the same handler, so whichever track ends its step play
            // advances the selection.
            foreach (var item in midiMusics)
            {
                item.evt_onStepPlayEnd.AddListener(OnNotePlayEnd);
            }
        }

        public void PlayBGM(int index)
        {
            if(!audio_bgm)
            {
                return;
            }
            // Only indices at or above the count are wrapped: with 3 clips, index 5 plays clip 2.
            if(index>=bgms.Count)
            {
                Debug.Log("索引超出列表范围");
                index = index % bgms.Count;
            }
            audio_bgm.clip = bgms[index];
            audio_bgm.Play();
        }

        public void StopBGM()
        {
            if (!audio_bgm)
            {
                return;
            }
            audio_bgm.Stop();
        }

        public void PlayEffect(int index)
        {
            if (!audio_effct)
            {
                return;
            }
            if (index >= effects.Count)
            {
                Debug.Log("索引超出列表范围");
                index = index % effects.Count;
            }
            audio_effct.clip = effects[index];
            audio_effct.Play();
        }

        public int beatPerStep=2;
        /// <summary>
        /// Only plays a step; moving to the next track happens later, when that track raises
        /// evt_onStepPlayEnd.
        /// </summary>
        public void PlayMidiMusic_ByNote()
        {
            midiMusics[currentMidiMusicIndex].Act_StepPlay();
        }

        public void OnNotePlayEnd()
        {
            ChangeMidiMusic();
            evt_onNotePlayEnd.Invoke();
        }

        public void SetMidiMusic(int index)
        {
            // Captured before the index changes, so preview mode can stop the track that was
            // playing.
            var last = currentMidiMusicIndex;
            if(index >= midiMusics.Count )
            {
                index = index % midiMusics.Count;
            }
            currentMidiMusicIndex = index;
            midiMusics[currentMidiMusicIndex].StepPlay_ResetIndex();
            
            // Outside preview, only the new track's step index is reset, and time playback of
            // either track is left untouched.
            if(isPreview)
            {
                if (midiMusics[last].isTimePlaying)
                {
                    midiMusics[last].Act_TimePlayEnd();
                }
                if (!midiMusics[currentMidiMusicIndex].isTimePlaying)
                {
                    midiMusics[currentMidiMusicIndex].Act_TimePlayStart();
                }
            }
            
        }
        /// <summary>
        /// Wraps to track 0 after the last track, through the modulo in SetMidiMusic.
        /// </summary>
        public void ChangeMidiMusic()
        {
            SetMidiMusic(currentMidiMusicIndex + 1);
        }

        public void SwitchPreviewMidi()
        {
            if(!isPreview)
            {
                PreviewMidi();
            }
            else
            {
                EndPreviewMidi();
            }
        }
        public void PreviewMidi()
        {
            isPreview = true;
            if (!midiMusics[currentMidiMusicIndex].isTimePlaying)
            {
                midiMusics[currentMidiMusicIndex].Act_TimePlayStart();
            }
        }
        public void EndPreviewMidi()
        {
            isPreview = false;
            if (midiMusics[currentMidiMusicIndex].isTimePlaying)
            {
                midiMusics[currentMidiMusicIndex].Act_TimePlayEnd();
            }
        }

        
    }
}
