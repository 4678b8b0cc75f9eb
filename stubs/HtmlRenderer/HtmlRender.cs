using System;
using System.Drawing;
using System.Drawing.Text;
using HtmlRenderer.Entities;

namespace HtmlRenderer
{
    /// <summary>SKELETON (issue 2)</summary>
    public static class HtmlRender
    {
        public static Image RenderToImageGdiPlus(string html, int maxWidth, int maxHeight, TextRenderingHint textRenderingHint, CssData cssData) { throw new NotImplementedException(); }
    }
}

namespace HtmlRenderer.Entities
{
    public class CssData
    {
        public static CssData Parse(string stylesheet, bool combineWithDefault) { throw new NotImplementedException(); }
    }
}
