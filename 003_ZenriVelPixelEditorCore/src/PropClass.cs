using System;
using System.Collections.Generic;
using System.Drawing;
using ZenriVel.DotNetShared;

namespace ZenriVel.PixelEditor.Core
{
    /// <summary>
    /// SKELETON (issue 3): a string or matrix of lights in a preview: Columns x Rows pixels laid
    /// evenly inside its boundary, pixel index = y * Columns + x with y 0 the bottom row. Channels:
    /// RGB has three circuits a pixel (R, G, B) from FirstCircuit on, Traditional one a pixel,
    /// DumbRGB three for the whole prop.
    /// </summary>
    public class PropClass : SharedObjectBase, IPropOrGroup
    {
        public PropClass() : base(Guid.NewGuid().ToString()) { throw new NotImplementedException(); }

        public string Name { get; set; }
        public float propBoundaryLeft { get; set; }
        public float propBoundaryRight { get; set; }
        public float propBoundaryTop { get; set; }
        public float propBoundaryBottom { get; set; }
        public PropSequenceMethod SequenceMethod { get; set; }
        public int Columns { get; set; }
        public int Rows { get; set; }
        public PropStringType StringType { get; set; }
        public LORDeviceType DeviceType { get; set; }
        public int Unit { get; set; }
        public int FirstCircuit { get; set; }

        public int GridWidth { get { throw new NotImplementedException(); } }
        public int GridHeight { get { throw new NotImplementedException(); } }
        public IList<PropPixel> Pixels { get { throw new NotImplementedException(); } }

        public int PixelCount { get { throw new NotImplementedException(); } }
        public int ChannelCount { get { throw new NotImplementedException(); } }

        /// <summary>Where pixel i sits, in preview units.</summary>
        public PointF PixelLocation(int index) { throw new NotImplementedException(); }

        /// <summary>Circuit of channel c (0..ChannelCount-1) on Unit.</summary>
        public int ChannelCircuit(int channel) { throw new NotImplementedException(); }

        /// <summary>The intensity (0..255) of each channel for these pixel colours.</summary>
        public byte[] ChannelValues(Color[] pixelColors) { throw new NotImplementedException(); }
    }
}
