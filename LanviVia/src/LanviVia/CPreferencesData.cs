/*
 * Stores audio preferences by passing everything through to the CAudioManager singleton instead of
 * holding fields. Serialize captures the manager's binary state as Base64 under an "AudioManager"
 * JSON key, and Deserialize reverses that before reapplying default category volumes.
 */
using System;
using System.IO;
using UnityEngine;
using SimpleJSON;

namespace LanviVia {
    public class CPreferencesData {
        public CPreferencesData() {
            Reset();
        }

        public void Reset() {
        }

        /// <summary>
        /// Each flag property forwards to the audio manager's per-category mute state, so reads
        /// reflect the live manager and writes take effect immediately.
        /// </summary>
        public bool MusikOn {
            get { return CAudioManager.Instance.GetCategoryMute(AudioCategory.Music); }
            set { CAudioManager.Instance.SetCategoryMute(AudioCategory.Music, value); }
        }

        public bool EffectOn {
            get { return CAudioManager.Instance.GetCategoryMute(AudioCategory.SoundEffects); }
            set { CAudioManager.Instance.SetCategoryMute(AudioCategory.SoundEffects, value); }
        }

        public bool SpeechOn {
            get { return CAudioManager.Instance.GetCategoryMute(AudioCategory.Speech); }
            set { CAudioManager.Instance.SetCategoryMute(AudioCategory.Speech, value); }
        }

        public void Deserialize(string aStringData) {
            var node = JSON.Parse(aStringData);
            // A null parse or an empty object leaves the current audio state untouched.
            if (node == null || node == "{}") {
                return;
            }

            string audioManagerData = node["AudioManager"];
            byte[] audioManagerDataAsBinary = Convert.FromBase64String(audioManagerData);
            MemoryStream memoryStreamAudioManager = new MemoryStream(audioManagerDataAsBinary);
            CAudioManager.Instance.DeSerialize(memoryStreamAudioManager);

            // Runs after DeSerialize, so these defaults replace any volumes the restored data
            // carried.
            CAudioManager.Instance.SetCategoryVolume(AudioCategory.Music, CBTConstants.DEFAULT_MUSIC_VOLUME);
            CAudioManager.Instance.SetCategoryVolume(AudioCategory.SoundEffects, CBTConstants.DEFAULT_SFX_VOLUME);
            CAudioManager.Instance.SetCategoryVolume(AudioCategory.Speech, CBTConstants.DEFAULT_SPEECH_VOLUME);
        }

        public string Serialize() {
            MemoryStream memoryStreamAudioManager = new MemoryStream();
            CAudioManager.Instance.Serialize(memoryStreamAudioManager);
            string audioManagerData = Convert.ToBase64String(memoryStreamAudioManager.GetBuffer());

            // Output has the form {"AudioManager":"<base64>"}, the shape Deserialize reads back.
            var node = new JSONClass();
            node["AudioManager"] = audioManagerData;
            return node.ToString();
        }
    }
}
