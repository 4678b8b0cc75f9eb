namespace BelreRa
{
    /// <summary>SKELETON (issue 6)</summary>
    public class Activation
    {
        public enumFeatureLevel FeatureLevel { get { throw new System.NotImplementedException(); } }
        public string FeatureLevelName { get { throw new System.NotImplementedException(); } }
        public string licenseName { get { throw new System.NotImplementedException(); } }
        public bool SupportsIntensityBlobs { get { throw new System.NotImplementedException(); } }
    }
}
