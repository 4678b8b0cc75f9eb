/*
 * Describes one prop as a grid of pixels in a preview and maps it to output channels and circuits.
 * Its boundary, Columns and Rows give each pixel's centre through PixelLocation. Its string type
 * decides ChannelCount and how ChannelValues folds pixel colours into channel bytes, whose
 * circuits ChannelCircuit numbers from FirstCircuit. WriteXmlCollections and ReadXmlCollections
 * store every setting as attributes of one element, so both must use the same attribute names for
 * a prop to read back as written.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using ZenriVel.DotNetShared;

namespace ZenriVel.PixelEditor.Core
{
    /// <summary>
    /// A string or matrix of lights in a preview: Columns x Rows pixels laid evenly inside its
    /// boundary, pixel index = y * Columns + x with y 0 the bottom row. Channels: RGB has three
    /// circuits a pixel (R, G, B) from FirstCircuit on, Traditional one a pixel, DumbRGB three for
    /// the whole prop.
    /// </summary>
    public class PropClass : SharedObjectBase, IPropOrGroup
    {
        /// <summary>
        /// A new prop gets a fresh GUID string as its ID and starts as a single pixel in the square
        /// from (0,0) to (1,1), on unit 1 from circuit 1; left and bottom stay at the float default
        /// of 0.
        /// </summary>
        public PropClass() : base(Guid.NewGuid().ToString())
        {
            Columns = 1;
            Rows = 1;
            propBoundaryRight = 1;
            propBoundaryTop = 1;
            DeviceType = LORDeviceType.LOR;
            Unit = 1;
            FirstCircuit = 1;
        }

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

        public int GridWidth { get { return Columns; } }
        public int GridHeight { get { return Rows; } }

        /// <summary>
        /// Built afresh on every get, so each call allocates new PropPixel objects and a list
        /// already handed out does not follow later grid changes. Pixel i gets x = i % Columns and
        /// y = i / Columns: with 4 columns, pixel 6 is at (2, 1).
        /// </summary>
        public IList<PropPixel> Pixels
        {
            get
            {
                List<PropPixel> pixels = new List<PropPixel>(PixelCount);
                for (int i = 0; i < PixelCount; i++)
                {
                    pixels.Add(new PropPixel(this, i, i % Columns, i / Columns));
                }
                return pixels;
            }
        }

        public int PixelCount { get { return Columns * Rows; } }

        /// <summary>
        /// For a 10 x 5 grid: RGB gives 150 channels, DumbRGB always 3, and Traditional or any
        /// other type 50.
        /// </summary>
        public int ChannelCount
        {
            get
            {
                switch (StringType)
                {
                    case PropStringType.RGB:
                        return PixelCount * 3;
                    case PropStringType.DumbRGB:
                        return 3;
                    default:
                        return PixelCount;
                }
            }
        }

        /// <summary>Where pixel i sits, in preview units: the centre of its cell of the boundary.</summary>
        public PointF PixelLocation(int index)
        {
            // Each cell is the boundary width over Columns, and the centre adds half a cell: with
            // left 0, right 10 and 5 columns, index 7 is column 2, so x = (2 + 0.5) * 10 / 5 = 5.
            float x = propBoundaryLeft + (index % Columns + 0.5f) * (propBoundaryRight - propBoundaryLeft) / Columns;
            // Rows count up from the bottom: with bottom 0, top 4 and 2 rows, index 7 over 5
            // columns is row 1, giving y = (1 + 0.5) * 4 / 2 = 3.
            float y = propBoundaryBottom + (index / Columns + 0.5f) * (propBoundaryTop - propBoundaryBottom) / Rows;
            return new PointF(x, y);
        }

        /// <summary>Circuit of a channel (0..ChannelCount-1) on Unit.</summary>
        public int ChannelCircuit(int channel)
        {
            // No check against ChannelCount: with FirstCircuit 1, channel 4 is circuit 5.
            return FirstCircuit + channel;
        }

        /// <summary>
        /// The intensity (0..255) of each channel for these pixel colours. A traditional channel
        /// takes the brightest colour part of its pixel; a dumb RGB prop the brightest of each part
        /// over all its pixels.
        /// </summary>
        public byte[] ChannelValues(Color[] pixelColors)
        {
            // Starts at all zeros, which lets the DumbRGB case take running maxima and leaves the
            // channels of pixels given no colour at 0.
            byte[] values = new byte[ChannelCount];
            // The loop runs over the colours given, not PixelCount: for RGB and traditional props,
            // more colours than pixels throws IndexOutOfRangeException, and fewer leave the last
            // channels at 0.
            for (int i = 0; i < pixelColors.Length; i++)
            {
                Color c = pixelColors[i];
                switch (StringType)
                {
                    case PropStringType.RGB:
                        values[i * 3] = c.R;
                        values[i * 3 + 1] = c.G;
                        values[i * 3 + 2] = c.B;
                        break;
                    case PropStringType.DumbRGB:
                        // Each part keeps its highest value over all pixels: colours (200, 10, 0)
                        // and (50, 90, 30) give 200, 90, 30.
                        values[0] = Math.Max(values[0], c.R);
                        values[1] = Math.Max(values[1], c.G);
                        values[2] = Math.Max(values[2], c.B);
                        break;
                    default:
                        // For example (200, 10, 0) gives 200.
                        values[i] = Math.Max(c.R, Math.Max(c.G, c.B));
                        break;
                }
            }
            return values;
        }

        public override void WriteXmlCollections(XmlWriter writer)
        {
            writer.WriteAttributeString("name", Name);
            // Floats use the invariant culture so the decimal separator matches what
            // ReadXmlCollections parses on any machine.
            writer.WriteAttributeString("left", propBoundaryLeft.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("right", propBoundaryRight.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("top", propBoundaryTop.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("bottom", propBoundaryBottom.ToString(CultureInfo.InvariantCulture));
            // Enums are written by name, the form Enum.Parse reads back.
            writer.WriteAttributeString("method", SequenceMethod.ToString());
            writer.WriteAttributeString("columns", Columns.ToString());
            writer.WriteAttributeString("rows", Rows.ToString());
            writer.WriteAttributeString("stringType", StringType.ToString());
            writer.WriteAttributeString("deviceType", DeviceType.ToString());
            writer.WriteAttributeString("unit", Unit.ToString());
            writer.WriteAttributeString("circuit", FirstCircuit.ToString());
        }

        public override void ReadXmlCollections(XmlReader reader)
        {
            Name = reader.GetAttribute("name");
            // Every attribute is required: a missing one hands null to Parse, which throws,
            // leaving the properties read before it already changed.
            propBoundaryLeft = float.Parse(reader.GetAttribute("left"), CultureInfo.InvariantCulture);
            propBoundaryRight = float.Parse(reader.GetAttribute("right"), CultureInfo.InvariantCulture);
            propBoundaryTop = float.Parse(reader.GetAttribute("top"), CultureInfo.InvariantCulture);
            propBoundaryBottom = float.Parse(reader.GetAttribute("bottom"), CultureInfo.InvariantCulture);
            // Enum.Parse here is case-sensitive and also accepts a number string.
            SequenceMethod = (PropSequenceMethod)Enum.Parse(typeof(PropSequenceMethod), reader.GetAttribute("method"));
            Columns = int.Parse(reader.GetAttribute("columns"));
            Rows = int.Parse(reader.GetAttribute("rows"));
            StringType = (PropStringType)Enum.Parse(typeof(PropStringType), reader.GetAttribute("stringType"));
            DeviceType = (LORDeviceType)Enum.Parse(typeof(LORDeviceType), reader.GetAttribute("deviceType"));
            Unit = int.Parse(reader.GetAttribute("unit"));
            FirstCircuit = int.Parse(reader.GetAttribute("circuit"));
        }
    }
}
