/*
 * Holds per-channel sound levels as SbQualityLevel steps, which SbConfigManager.GetVolume turns
 * into numbers. Default sets music and ambient to MID and the rest to MAX.
 */
namespace Brarator.Unity
{
    public class SoundConfig
    {
        public SoundConfig()
        {
            Default();
        }

        public SbQualityLevel MusicVolume { get; set; }

        public SbQualityLevel AmbientVolume { get; set; }

        public SbQualityLevel UiVolume { get; set; }

        public SbQualityLevel GameVolume { get; set; }

        public SbQualityLevel ChatVolume { get; set; }

        public void Default()
        {
            MusicVolume = SbQualityLevel.MID;
            AmbientVolume = SbQualityLevel.MID;
            UiVolume = SbQualityLevel.MAX;
            GameVolume = SbQualityLevel.MAX;
            ChatVolume = SbQualityLevel.MAX;
        }
    }
}
