/*
 * Declares six prop setting enumerations: sequencing method, group arrangement, predefined or
 * custom shape, how line points connect, string color kind, and traditional channel layout,
 * ranging from one channel per color to single-channel multicolor or strobe strings.
 */
namespace ZenriVel.PixelEditor.Core
{
    public enum PropSequenceMethod
    {
        PixelEditor,
        Traditional
    }

    public enum PropGroupArrangement
    {
        Horizontal,
        Vertical,
        Preview,
        none
    }

    public enum PropShapeType
    {
        Predefined,
        Custom
    }

    public enum PropLineType
    {
        Closed, Connected, Unconnected, Points
    }

    public enum PropStringType
    {
        Traditional, RGB, DumbRGB
    }

    public enum PropTraditionalType
    {
        Channel_per_color,
        Multicolor_string_1_ch,
        Strobe_string_1_ch
    }
}
