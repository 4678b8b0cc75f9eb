using System.Drawing;

namespace ZenriVel.DotNetShared
{
    /// <summary>
    /// A palette entry: the colour at the start of an effect and the colour it ends on.
    /// </summary>
    public class ColorPair
    {
        public Color startColor;
        public Color endColor;

        public ColorPair(Color newStartColor, Color newEndColor)
        {
            startColor = newStartColor;
            endColor = newEndColor;
        }
    }
}
