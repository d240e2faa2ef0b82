/*
 * Runs the Windows Forms message loop, showing the main form unless configured to start minimized,
 * and ends the loop when the form closes.
 */
using System;
using NapsterScrobbler;
using System.Windows.Forms;

namespace NapsterScrobbler
{
    static class NapsterScrobblerStarter
    {
        /// <summary>
        ///     Main einsteig.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Programm wird gestartet
            NapsterScrobblerForm scrobblerMainWindow = new NapsterScrobblerForm();
            // Run() is given no form, so this handler is what ends the loop on close.
            scrobblerMainWindow.FormClosed += new FormClosedEventHandler(scrobblerMainWindow_FormClosed);
            // With StartMinimized set, the form stays hidden while the loop runs.
            if (!scrobblerMainWindow.Config.StartMinimized)
            {
                scrobblerMainWindow.Show();
                scrobblerMainWindow.Activate();
            }

            // Haupt-Thread wird gestartet
            Application.Run();
        }

        static void scrobblerMainWindow_FormClosed(object sender, FormClosedEventArgs e)
        {
            Application.ExitThread();
        }
    }
}
