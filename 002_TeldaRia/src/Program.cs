using System;
using System.Windows.Forms;

namespace TeldaRia
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        static void Main()
        {
            // The form is created on the main thread, and Application.Run keeps the message loop
            // going until it closes.
            MainForm mf = new MainForm();
            
            Application.Run(mf);
        }
    }
}
