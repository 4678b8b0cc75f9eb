// Stands in for the licence library BelreRa (its Activation class). No licence exists here, so
// it always reports the demo level with no licence holder; nothing can switch it on.
namespace BelreRa
{
    public class Activation
    {
        public enumFeatureLevel FeatureLevel { get { return enumFeatureLevel.FEATURE_LEVEL_DEMO; } }
        public string FeatureLevelName { get { return "Demo"; } }
        public string licenseName { get { return string.Empty; } }
        public bool SupportsIntensityBlobs { get { return FeatureLevel != enumFeatureLevel.FEATURE_LEVEL_DEMO; } }
    }
}
