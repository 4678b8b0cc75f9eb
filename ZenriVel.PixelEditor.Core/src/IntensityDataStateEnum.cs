/*
 * Declares four named states; NotInitialized is 0, so a default value is NotInitialized.
 */
namespace ZenriVel.PixelEditor.Core
{
    public enum IntensityDataStateEnum
    {
        NotInitialized,
        Calculating,
        UpToDate,
        Error
    }
}
