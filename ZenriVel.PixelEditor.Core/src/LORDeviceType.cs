namespace ZenriVel.PixelEditor.Core
{
    public enum LORDeviceType
    {
        /// <summary>
        /// None is value zero, so an unset device type reads as None.
        /// </summary>
        None,

        /// <summary>LOR channel device type.</summary>
        LOR,
        /// <summary>Digital IO channel device type.</summary>
        DIGITAL_IO,
        /// <summary>X10 channel device type.</summary>
        X10,
        /// <summary>Dasher channel device type.</summary>
        DASHER,
        /// <summary>Bsoft Digital IO channel device type.</summary>
        BSOFT_DIGITAL_IO,
        /// <summary>Sequence channel device type.</summary>
        SEQUENCE,
        /// <summary>DMX channel device type.</summary>
        DMX
    }
}
