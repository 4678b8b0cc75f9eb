namespace BelmeVan {
    /// <summary>
    /// An IUnknown COM interface is called by slot position, so members must stay in the order of
    /// the native interface; reordering or inserting members breaks calls.
    /// </summary>
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    [System.Runtime.InteropServices.GuidAttribute("858C65B3-CB6F-4D1A-9ED3-91BAEFD91EDC")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface ITimingGrid {
        /// <summary>
        /// Both arguments are in hundredths of a second.
        /// </summary>
        int FindClosestTimingIndex([System.Runtime.InteropServices.In()] int centisecond, [System.Runtime.InteropServices.In()] int centisecondLimit);
        
        bool CanDragTiming {
            get;
        }
        
        string Name {
            // Name crosses as a BSTR in both directions.
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            [param: System.Runtime.InteropServices.In()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
    }


    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    [System.Runtime.InteropServices.GuidAttribute("66C1D9C7-DF23-4E29-A987-77927794C635")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface IChannel : IChannelGroup {
        /// <summary>
        /// Each color part runs from 0 to 255.
        /// </summary>
        byte ColorRed {
            get;
        }
        
        byte ColorGreen {
            get;
        }
        
        byte ColorBlue {
            get;
        }
    }
}
