/*
 * Checks that the host suite's sequence class is registered under its ProgID before it opens the
 * main form. If the class is missing, or a COMException occurs, it shows an install message
 * instead.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ZenriVel.PixelEditor
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            try
            {
                // check if the software suite is installed
                Type t = ZenriVel.DotNetShared.ProgID.GetTypeFromProgID(ZenriVel.PixelEditor.Core.SequenceClass.HostProgID);
                // A null type means the ProgID has no registration.
                if (t != null)
                {
                    MainStart();
                }
                else
                {
                    // the software suite is not installed
                    System.Windows.Forms.MessageBox.Show("An error occurred while trying to start the Pixel Editor." +
                        "\r\nThe Brightline Software Suite must be installed on this \r\ncomputer in order for the Pixel Editor to run." +
                        "\r\nIf it is missing, please install it first.",
                    "Error");
                }
            }
            catch (COMException em)
            {
                // MainStart runs inside this try, so a COMException raised while the editor is
                // running also ends with this message.
                MessageBox.Show("An error occurred while trying to start the Pixel Editor." +
                                "\r\nThe Brightline Software Suite must be installed on this \r\ncomputer in order for the Pixel Editor to run." +
                                "\r\nIf it is missing, please install it first.\r\n\r\n" +
                        em.Message,
                    "Error");
            }
        }

        /// <summary>
        /// SetCompatibleTextRenderingDefault must run before any window is created, so both calls
        /// come before Form1 is built.
        /// </summary>
        private static void MainStart()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
