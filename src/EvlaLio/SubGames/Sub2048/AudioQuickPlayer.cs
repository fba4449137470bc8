/*
 * Forwards background, effect and MIDI playback requests to the shared AudioManager, so scene
 * objects need no reference to it.
 */
using UnityEngine;

namespace EvlaLio.SubGames.Sub2048 {
    public class AudioQuickPlayer : MonoBehaviour
    {
        AudioManager _audioManager;
        /// <summary>
        /// On first use, takes the static instance or else the first AudioManager found in the
        /// scene, and stores it as the instance.
        /// </summary>
        AudioManager audioManager { get { if (!_audioManager) { if (!AudioManager.instance) { AudioManager.instance = FindObjectOfType<AudioManager>(); } _audioManager = AudioManager.instance; } return _audioManager; } set { _audioManager = value; } }

        public int bgmIndex;
        public void PlayBGM()
        {
            // A negative bgmIndex makes this player start no music.
            if(bgmIndex<0)
            {
                return;
            }
            PlayBGM(bgmIndex);
        }
        public void PlayEffect(int index)
        {
            audioManager.PlayEffect(index);
        }

        public void PlayBGM(int index)
        {
            audioManager.PlayBGM(index);
        }

        public void PlayMidi()
        {
            audioManager.PlayMidiMusic_ByNote();
        }
    }
}
