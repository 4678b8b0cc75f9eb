/*
 * Declares a generic one-argument callback type and four mixing brightness modes.
 */
namespace ZenriVel.PixelEditor.Core
{
    public delegate void UndoRedoOperation<T>(T undoData);

    public enum MixBrightnessMode { full, manual, strobe, fade_in_and_out }
}
