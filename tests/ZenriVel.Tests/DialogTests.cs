using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZenriVel.DotNetShared;

namespace ZenriVel.Tests
{
    public class DialogTests
    {
        /// <summary>
        /// A form comes back where it was closed on the next start, but not at a place that lies on
        /// no screen.
        /// </summary>
        [Fact]
        public void FormPlaceIsKeptBetweenStartsUnlessOffScreen()
        {
            ShowAndClose("onScreen", new Rectangle(100, 120, 300, 200));
            ShowAndClose("offScreen", new Rectangle(5000, 5000, 300, 200));
            FormLocations.Save();
            // a new start reads the saved file again
            typeof(FormLocations).GetField("locations", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

            Assert.Equal(new Rectangle(100, 120, 300, 200), ShowAndClose("onScreen", null));
            Assert.NotEqual(new Point(5000, 5000), ShowAndClose("offScreen", null).Location);
        }

        private static Rectangle ShowAndClose(string id, Rectangle? place)
        {
            return UiThread.Run(() =>
            {
                using (FormBase form = new FormBase { SaveLocationID = id, StartPosition = FormStartPosition.Manual })
                {
                    form.Load += delegate { if (place.HasValue) form.Bounds = place.Value; };
                    form.Show();
                    Application.DoEvents();
                    Rectangle shown = form.Bounds;
                    form.Close();
                    return shown;
                }
            });
        }
    }
}
