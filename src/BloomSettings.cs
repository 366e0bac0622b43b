namespace Carrum
{
    /// <summary>
    /// How the bloom component makes the bright parts of a frame glow.
    /// </summary>
    public class BloomSettings
    {
        public readonly string Name;
        /// <summary>Brightness (0-1) above which a pixel glows.</summary>
        public readonly float BloomThreshold;
        /// <summary>How far, in quarter-size pixels, the glow spreads.</summary>
        public readonly float BlurAmount;
        /// <summary>Strength of the glow and of the frame under it.</summary>
        public readonly float BloomIntensity;
        public readonly float BaseIntensity;

        public BloomSettings(string name, float bloomThreshold, float blurAmount, float bloomIntensity, float baseIntensity)
        {
            Name = name;
            BloomThreshold = bloomThreshold;
            BlurAmount = blurAmount;
            BloomIntensity = bloomIntensity;
            BaseIntensity = baseIntensity;
        }

        public static BloomSettings[] PresetSettings =
        {
            new BloomSettings("Default", 0.25f, 2, 2.0f, 1.0f),
        };
    }
}
