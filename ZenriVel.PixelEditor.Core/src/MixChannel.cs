/*
 * Enumerates three channel selections: left, right, and both combined.
 */
namespace ZenriVel.PixelEditor.Core
{
    public enum MixChannel { left, right, combined }
}
