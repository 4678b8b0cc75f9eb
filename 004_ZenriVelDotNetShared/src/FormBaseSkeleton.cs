using System;
using System.Windows.Forms;

// SKELETON (issue 6): helper "exe-dialogs" replaces this file.
namespace ZenriVel.DotNetShared
{
    public class FormBase : Form
    {
        public string SaveLocationID { get; set; }
    }

    public static class FormLocations
    {
        public static void Save() { throw new NotImplementedException(); }
    }
}

namespace System.Timers
{
    public delegate void MultimediaElapsedEventHandler(object sender, MultimediaElapsedEventArgs e);

    public class MultimediaElapsedEventArgs : EventArgs { }

    public class MultimediaTimer : IDisposable
    {
        public MultimediaTimer(uint intervalMilliseconds) { throw new NotImplementedException(); }
        public event MultimediaElapsedEventHandler Elapsed;
        public void Start() { throw new NotImplementedException(); }
        public void Stop() { throw new NotImplementedException(); }
        public void Close() { throw new NotImplementedException(); }
        public void Dispose() { throw new NotImplementedException(); }
    }
}
