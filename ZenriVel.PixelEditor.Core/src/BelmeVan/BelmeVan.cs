/*
 * Declares the COM interfaces through which the editor drives the host suite's sequence object.
 * ISequence opens and saves a show, reports its length and media file, and hands out channels,
 * channel groups and timing grids by index. Channels report a color, an address made of device
 * type, unit and circuit, and timed fade events. Groups form a tree that is walked with ChildCount
 * and GetChild. A timing grid object also answers to ITimingMarks, which reads and edits its
 * marks. Intensity data goes in through SetIntensityData, and WriteIntensityFile then writes it
 * beside the show file.
 */
namespace BelmeVan {
    /// <summary>
    /// With ComImport and an IUnknown base, the order of members here fixes each one's vtable slot,
    /// so reordering them or inserting new ones would call the wrong host method.
    /// </summary>
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    [System.Runtime.InteropServices.GuidAttribute("858C65B3-CB6F-4D1A-9ED3-91BAEFD91EDC")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface ITimingGrid {
        int FindClosestTimingIndex([System.Runtime.InteropServices.In()] int centisecond, [System.Runtime.InteropServices.In()] int centisecondLimit);
        
        bool CanDragTiming {
            get;
        }
        
        /// <summary>
        /// The name crosses the COM boundary as a BSTR both when read and when set.
        /// </summary>
        string Name {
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
    public interface IChannel : IChannelGroup {
        /// <summary>
        /// Each color byte ranges from 0 to 255.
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

        /// <summary>
        /// A LORDeviceType value.
        /// </summary>
        int DeviceType {
            get;
        }

        /// <summary>
        /// Device type, unit and circuit together form the channel address that SetIntensityData
        /// expects.
        /// </summary>
        int Unit {
            get;
        }

        int Circuit {
            get;
        }

        /// <summary>
        /// EventCount is the number of events that GetEvent can read by index.
        /// </summary>
        int EventCount {
            get;
        }

        /// <summary>
        /// Times are in hundredths of a second, intensities 0 to 100.
        /// </summary>
        void GetEvent([System.Runtime.InteropServices.In()] int index, out int startCentisecond, out int endCentisecond, out int startIntensity, out int endIntensity);

        void ClearEvents();
    }


    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    [System.Runtime.InteropServices.GuidAttribute("5E0A3C2B-7B71-4C55-9B3E-2B6F4E0D9A11")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface IChannelGroup {
        string Name {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }

        int ChildCount {
            get;
        }

        /// <summary>
        /// A child is itself an IChannelGroup, so the whole tree is walked by repeating ChildCount
        /// and GetChild at each level.
        /// </summary>
        IChannelGroup GetChild([System.Runtime.InteropServices.In()] int index);
    }


    /// <summary>
    /// The marks of a timing grid, in hundredths of a second, in order.
    /// </summary>
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    [System.Runtime.InteropServices.GuidAttribute("9B1D6E47-3F2A-4E8C-A0D5-6C7B8E9F0A12")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface ITimingMarks {
        int MarkCount {
            get;
        }

        /// <summary>
        /// Returns the time of the mark at that index, in hundredths of a second.
        /// </summary>
        int GetMark([System.Runtime.InteropServices.In()] int index);

        /// <summary>
        /// Because marks stay in order, inserting or deleting one can shift the indexes of later
        /// marks, so indexes read before the change may no longer match.
        /// </summary>
        bool InsertMark([System.Runtime.InteropServices.In()] int centisecond);

        bool DeleteMark([System.Runtime.InteropServices.In()] int index);

        bool MoveMark([System.Runtime.InteropServices.In()] int index, [System.Runtime.InteropServices.In()] int centisecond);
    }


    /// <summary>
    /// The host suite's sequence object, ProgID "WellaVex.Sequence": one show file.
    /// </summary>
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    [System.Runtime.InteropServices.GuidAttribute("C3F4A8D1-2E6B-4F70-8A9C-1D2E3F4A5B13")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface ISequence {
        /// <summary>
        /// False when the file cannot be read; LastError then says why.
        /// </summary>
        bool Open([System.Runtime.InteropServices.In(), System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string filename);

        /// <summary>
        /// Save returns nothing, and PreserveSig is not set, so a failing HRESULT from the host
        /// surfaces as a COMException.
        /// </summary>
        void Save([System.Runtime.InteropServices.In(), System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string filename);

        string LastError {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// This is the show length in hundredths of a second. A 50 ms tick is 5 of these units, so
        /// a 10 s show (1000) needs 200 intensity bytes.
        /// </summary>
        int TotalCentiseconds {
            get;
        }

        /// <summary>
        /// Empty for an animation sequence.
        /// </summary>
        string MediaFile {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }

        int ChannelCount {
            get;
        }

        /// <summary>
        /// ChannelCount bounds the index passed to GetChannel.
        /// </summary>
        IChannel GetChannel([System.Runtime.InteropServices.In()] int index);

        int ChannelGroupCount {
            get;
        }

        IChannelGroup GetChannelGroup([System.Runtime.InteropServices.In()] int index);

        /// <summary>
        /// Cast the object from GetTimingGrid to ITimingMarks to reach its marks.
        /// </summary>
        int TimingGridCount {
            get;
        }

        /// <summary>
        /// The grid object also implements ITimingMarks.
        /// </summary>
        ITimingGrid GetTimingGrid([System.Runtime.InteropServices.In()] int index);

        /// <summary>
        /// One intensity (0 to 255) a 50 ms tick for the channel at that address.
        /// </summary>
        void SetIntensityData([System.Runtime.InteropServices.In()] int deviceType, [System.Runtime.InteropServices.In()] int unit, [System.Runtime.InteropServices.In()] int circuit, [System.Runtime.InteropServices.In()] byte[] intensities);

        /// <summary>
        /// Writes the intensity data handed in beside the show file; returns the file's path.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string WriteIntensityFile();
    }
}
