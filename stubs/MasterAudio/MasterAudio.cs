// Stand-in for the Master Audio plug-in (DarkTonic.MasterAudio). Plays nothing: the last sound and
// playlist clip asked for are kept; the mixer and music volumes persist in PlayerPrefs.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public static class MasterAudio
    {
        public static string LastSound { get; private set; }
        public static string LastPlaylistClip { get; private set; }
        public static void PlaySound(string sType) => LastSound = sType;
        public static void TriggerPlaylistClip(string clipName) => LastPlaylistClip = clipName;
    }

    public static class PersistentAudioSettings
    {
        const string MixerKey = "MA_mixerVolume", MusicKey = "MA_musicVolume";

        static float? Get(string key) => PlayerPrefs.HasKey(key) ? PlayerPrefs.GetFloat(key) : (float?)null;
        static void Set(string key, float? value)
        {
            if (value.HasValue) PlayerPrefs.SetFloat(key, value.Value);
            else PlayerPrefs.DeleteKey(key);
        }

        public static float? MixerVolume { get => Get(MixerKey); set => Set(MixerKey, value); }
        public static float? MusicVolume { get => Get(MusicKey); set => Set(MusicKey, value); }
    }
}
