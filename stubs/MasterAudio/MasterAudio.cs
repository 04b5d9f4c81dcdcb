// Stand-in for the Master Audio plug-in (DarkTonic.MasterAudio). Plays nothing; the mixer and music
// volumes persist in PlayerPrefs.
using System.Globalization;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public static class MasterAudio
    {
        /// <summary>
        /// Plays nothing in this stub, unlike Master Audio, which plays the named sound group.
        /// </summary>
        public static void PlaySound(string sType) { }
        public static void TriggerPlaylistClip(string clipName) { }
    }

    public static class PersistentAudioSettings
    {
        static float? Get(string key) => PlayerPrefs.HasKey(key) ? float.Parse(PlayerPrefs.GetString(key, ""), CultureInfo.InvariantCulture) : null;
        static void Set(string key, float? value) => PlayerPrefs.SetString(key, value.Value.ToString(CultureInfo.InvariantCulture));

        public static float? MixerVolume { get => Get("MA_mixerVolume"); set => Set("MA_mixerVolume", value); }
        public static float? MusicVolume { get => Get("MA_musicVolume"); set => Set("MA_musicVolume", value); }
    }
}
