using System.Collections.Generic;

namespace ZenriVel.PixelEditor.Core
{
    /// <summary>
    /// A prop or a group of props of a preview. Boundaries are in preview units (0..1 across the
    /// preview's width, 0 at the bottom to 1 at the top), so top is above bottom.
    /// </summary>
    public interface IPropOrGroup
    {
        string Name { get; }
        float propBoundaryLeft { get; }
        float propBoundaryRight { get; }
        float propBoundaryTop { get; }
        float propBoundaryBottom { get; }
        PropSequenceMethod SequenceMethod { get; }

        /// <summary>
        /// The size of the effect buffer an effect on this item renders into.
        /// </summary>
        int GridWidth { get; }
        int GridHeight { get; }

        /// <summary>
        /// Every light of the item: which prop pixel it is and which cell of the effect grid
        /// colours it.
        /// </summary>
        IList<PropPixel> Pixels { get; }
    }

    public struct PropPixel
    {
        public PropClass Prop;
        public int Index;
        public int GridX;
        public int GridY;

        public PropPixel(PropClass prop, int index, int gridX, int gridY)
        {
            Prop = prop;
            Index = index;
            GridX = gridX;
            GridY = gridY;
        }
    }
}
