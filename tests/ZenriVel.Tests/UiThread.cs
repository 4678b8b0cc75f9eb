using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace ZenriVel.Tests
{
    /// <summary>
    /// Runs the program's forms on one thread with a message loop, as the program does. A modal
    /// dialog that opens meanwhile never waits: a message box is answered with Answer (its text
    /// kept in Messages), and any other modal form is handed to OnDialog, or cancelled when that
    /// is null or declines it and the form has not closed itself within two seconds.
    /// </summary>
    public static class UiThread
    {
        private static Form host;
        private static Thread thread;
        private static readonly Dictionary<Form, DateTime> seen = new Dictionary<Form, DateTime>();
        private static readonly HashSet<Form> handled = new HashSet<Form>();
        private static readonly Queue<Action> work = new Queue<Action>();
        private static bool working;

        public static readonly List<string> Messages = new List<string>();
        public static DialogResult Answer = DialogResult.OK;
        public static Func<Form, bool> OnDialog;

        public static void Run(Action action)
        {
            Run<object>(() => { action(); return null; });
        }

        public static T Run<T>(Func<T> func)
        {
            Start();
            // a call from the UI thread itself runs at once: queued, it would wait on itself
            if (Thread.CurrentThread == thread) return func();
            T result = default(T);
            Exception error = null;
            var done = new ManualResetEvent(false);
            lock (work)
            {
                work.Enqueue(() =>
                {
                    try { result = func(); }
                    catch (Exception ex) { error = ex; }
                    finally { done.Set(); }
                });
            }
            done.WaitOne();
            if (error != null) throw new Exception(error.Message, error);
            return result;
        }

        /// <summary>Pumps messages on the UI thread until the condition holds; false on timeout.</summary>
        public static bool WaitFor(Func<bool> condition, int milliseconds = 20000)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(milliseconds);
            while (!Run(condition))
            {
                if (DateTime.UtcNow > end) return false;
                Thread.Sleep(20);
            }
            return true;
        }

        /// <summary>Forgets the messages and the dialog handler, and answers message boxes with OK again.</summary>
        public static void Reset()
        {
            Messages.Clear();
            Answer = DialogResult.OK;
            OnDialog = null;
        }

        private static void Start()
        {
            if (host != null) return;
            var ready = new ManualResetEvent(false);
            thread = new Thread(() =>
            {
                host = new Form { ShowInTaskbar = false };
                // The work runs from a timer, as the program's own handlers run from its messages
                // (inside Control.Invoke Mono would not run the tasks a handler waits for); dialogs
                // are watched by a second timer, which goes on ticking while the work waits on one.
                var worker = new System.Windows.Forms.Timer { Interval = 10 };
                worker.Tick += delegate { DoWork(); };
                worker.Start();
                var timer = new System.Windows.Forms.Timer { Interval = 50 };
                timer.Tick += delegate { CloseDialogs(); };
                timer.Start();
                host.Load += delegate { ready.Set(); };
                host.Opacity = 0;
                Application.Run(host);
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            ready.WaitOne();
        }

        private static void DoWork()
        {
            Action action;
            lock (work)
            {
                if (working || work.Count == 0) return;
                action = work.Dequeue();
            }
            working = true;
            try { action(); }
            finally { working = false; }
        }

        private static void CloseDialogs()
        {
            foreach (Form f in Forms())
            {
                if (!f.Modal || f.IsDisposed || handled.Contains(f)) continue;
                FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                if (text != null)
                {
                    handled.Add(f);
                    Messages.Add((string)text.GetValue(f));
                    // a message box shown on another thread is closed on its own thread
                    Form box = f;
                    DialogResult answer = Answer;
                    if (box.InvokeRequired) box.BeginInvoke(new Action(() => box.DialogResult = answer));
                    else box.DialogResult = answer;
                }
                else if (OnDialog != null && OnDialog(f))
                {
                    seen.Remove(f);
                }
                else if (!seen.ContainsKey(f))
                {
                    seen[f] = DateTime.UtcNow;
                }
                else if (DateTime.UtcNow - seen[f] > TimeSpan.FromSeconds(2))
                {
                    seen.Remove(f);
                    f.DialogResult = DialogResult.Cancel;
                }
            }
        }

        private static List<Form> Forms()
        {
            var list = new List<Form>();
            foreach (Form f in Application.OpenForms) list.Add(f);
            return list;
        }
    }
}
