/*
 * Keeps the mute flag and music volume in a SettingData stored as JSON in PlayerPrefs under one
 * key, and pushes it to AudioListener.volume and the UI controls. Start registers the toggle and
 * slider listeners first, then Load reads the saved data or defaults and calls Apply. Each
 * listener edits settingData and calls Apply, and Apply always ends with Save, so every UI change
 * is written at once.
 */
using UnityEngine;
using UnityEngine.UI;
using EvlaLio.Plugins.UIEngine;
using Newtonsoft.Json;

namespace EvlaLio.Games.YI2048
{
    public class SettingManager : MonoBehaviour
    {
        const string key_Settings = "Key_Settings";

        [System.Serializable]
        public class SettingData 
        {
            /// <summary>
            /// 静音开关
            /// </summary>
            [JsonProperty("Is_Mute")]
            public bool isMute = false;

            /// <summary>
            /// 全局音量大小
            /// </summary>
            [JsonProperty("Volume_Music")]
            public float volume_music = 1f;
            /// <summary>
            /// 全局震动音效
            /// </summary>
            [JsonProperty("Volume_AudioEffect")]
            public float volume_audioEffect = 1f;//暂时不用
            
        }

        public SettingData settingData;

        public SettingToggle toggle_isMute;
        public Slider slider_volume_music;
        public Slider slider_volume_audioEffect;

        void Start()
        {
            if (toggle_isMute)
            {
                toggle_isMute.onValueChanged.AddListener((bool x) =>
                {
                    // The toggle shows sound on, so its value is the inverse of isMute: toggle on
                    // means not muted.
                    settingData.isMute = !x;
                    Apply();
                });
            }

            if (slider_volume_music)
            {
                slider_volume_music.onValueChanged.AddListener((float x) =>
                {
                    settingData.volume_music = x;
                    Apply();
                });
            }

            Load();
        }

        public void Load()
        {
            // Defaults stand when nothing is saved: not muted, volume 1.
            settingData = new SettingData();
            if (PlayerPrefs.HasKey(key_Settings))
            {
                settingData = PlayerPrefs.GetString(key_Settings).DeserializeObject<SettingData>();
            }

            Apply();
        }

        public void Save()
        {
            PlayerPrefs.SetString(key_Settings, settingData.SerializeObject());
        }

        public void Apply()
        {
            if (settingData.isMute)
            {
                // Mute overrides the volume. For example, isMute true with volume_music 0.6 gives
                // 0, while isMute false gives 0.6.
                AudioListener.volume = 0f;
            }
            else
            {
                AudioListener.volume = settingData.volume_music;
            }

            if (toggle_isMute)
            {
                toggle_isMute.SetIsOnWithoutNotify(!settingData.isMute);
            }
            if (slider_volume_music)
            {
                // Setting the value without notify keeps the slider listener from firing and
                // calling Apply again.
                slider_volume_music.SetValueWithoutNotify(settingData.volume_music);
            }

            Save();
        }


    }
}
