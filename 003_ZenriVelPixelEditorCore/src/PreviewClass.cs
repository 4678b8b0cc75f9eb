using System;
using System.Collections.Generic;
using ZenriVel.DotNetShared;

namespace ZenriVel.PixelEditor.Core
{
    /// <summary>
    /// SKELETON (issue 3; UpdateVBO and vbo: PreviewVBO.cs, issue 5): a named layout of props and groups over an
    /// optional background image. AspectRatio is width / height of the preview.
    /// </summary>
    public partial class PreviewClass : SharedObjectBase
    {
        public PreviewClass() : base(Guid.NewGuid().ToString()) { throw new NotImplementedException(); }

        public string Name { get; set; }
        public string BackgroundFile { get; set; }
        public double AspectRatio { get; set; }
        public List<PropClass> Props { get { throw new NotImplementedException(); } }
        public List<PropGroup> Groups { get { throw new NotImplementedException(); } }

        /// <summary>A prop or group by name; null when there is none.</summary>
        public IPropOrGroup Find(string name) { throw new NotImplementedException(); }
    }
}
