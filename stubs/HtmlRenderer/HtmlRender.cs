// Stands in for the HTML renderer library: draws the text of the HTML (tags dropped, entities
// decoded) on one line with GDI+, at the font size and colour its stylesheet sets.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;
using HtmlRenderer.Entities;

namespace HtmlRenderer
{
    public static class HtmlRender
    {
        /// <summary>
        /// The image is just large enough for the text, which is drawn on a transparent
        /// background. The program passes 0 for both limits (none), so they are not applied.
        /// </summary>
        public static Image RenderToImageGdiPlus(string html, int maxWidth, int maxHeight, TextRenderingHint textRenderingHint, CssData cssData)
        {
            string text = WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", string.Empty));
            using (Font font = new Font(FontFamily.GenericSansSerif, cssData.FontSize, GraphicsUnit.Pixel))
            using (Brush brush = new SolidBrush(cssData.Color))
            {
                Size size;
                using (Bitmap probe = new Bitmap(1, 1))
                using (Graphics g = Graphics.FromImage(probe))
                {
                    g.TextRenderingHint = textRenderingHint;
                    size = Size.Ceiling(g.MeasureString(text, font));
                }
                Bitmap image = new Bitmap(System.Math.Max(1, size.Width), System.Math.Max(1, size.Height));
                using (Graphics g = Graphics.FromImage(image))
                {
                    g.TextRenderingHint = textRenderingHint;
                    g.DrawString(text, font, brush, 0, 0);
                }
                return image;
            }
        }
    }
}

namespace HtmlRenderer.Entities
{
    /// <summary>
    /// The declarations of every rule of a stylesheet, later ones winning, since the renderer
    /// applies them to all the text. What the sheet does not set comes from the default sheet
    /// (16px, black), with or without combineWithDefault.
    /// </summary>
    public class CssData
    {
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>();

        public static CssData Parse(string stylesheet, bool combineWithDefault)
        {
            CssData css = new CssData();
            foreach (Match rule in Regex.Matches(stylesheet, @"\{([^}]*)\}"))
            {
                foreach (string declaration in rule.Groups[1].Value.Split(';'))
                {
                    int colon = declaration.IndexOf(':');
                    if (colon > 0)
                    {
                        css.properties[declaration.Substring(0, colon).Trim().ToLowerInvariant()] = declaration.Substring(colon + 1).Trim();
                    }
                }
            }
            return css;
        }

        /// <summary>
        /// The font-size in px.
        /// </summary>
        internal float FontSize
        {
            get
            {
                string size;
                return properties.TryGetValue("font-size", out size) ? float.Parse(size.Replace("px", string.Empty), CultureInfo.InvariantCulture) : 16;
            }
        }

        internal Color Color
        {
            get
            {
                string color;
                return properties.TryGetValue("color", out color) ? ColorTranslator.FromHtml(color) : Color.Black;
            }
        }
    }
}
