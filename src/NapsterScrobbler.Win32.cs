using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace NapsterScrobbler
{
    /// <summary>
    ///     Funktionen für das Auslesen von Informationen mithilfe der
    ///     "Win32API": http://www.pinvoke.net
    /// </summary>
    public class Win32
    {
        /// <summary>
        ///     Konstanten für Win32API fuer Buttons und dergleichen 
        /// </summary>
        public const int WM_COMMAND    = 273;     // Innerhalb von Parametern
        /// <summary>
        /// Message numbers are the standard Win32 values, passed unchanged to SendMessage.
        /// </summary>
        public const int WM_GETTEXT    = 13;
        public const int WM_GETTEXTLENGTH = 14;
        public const int WM_LBUTTONUP  = 514;
        public const int WM_LBUTTONDOWN= 513;
        public const int WM_COPYDATA   = 74;

        /** Funktionen für Win32API.*/
        [DllImport("User32.dll", EntryPoint = "FindWindow")]
        public static extern int FindWindow(string strClassName, string strWindowName);

        [DllImport("User32.dll", EntryPoint = "FindWindowEx")]
        public static extern int FindWindowEx(int hwndParent, int hwndChildAfter,
                                                string strClassName, string strWindowName);

        /* Paramter sind hier als String deklariert, funktioniert für
         * Text in Buttons bzw. Textboxen. Untested für alle Controls
         *
         * Warnung: Funktioniert nicht für Textboxen von Programmen
         * welche mit VB und VC++ geschriebenen sind (menno). */
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(int hWnd,      // hwnd des Controls oder Window
                                                int Msg,        // command
                                               int wParam,
                                                [MarshalAs(UnmanagedType.LPStr)]
                                                string lParam);

        /// <summary>
        /// Overload for messages whose lParam is a plain number, such as the mouse and length
        /// messages below.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(int hWnd, int Msg, int wParam, int lParam);

        /// <summary>
        /// Window handles are declared as int here, matching the FindWindow and SendMessage
        /// declarations above.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "GetWindowText")]
        public static extern int GetWindowText(int hWnd, StringBuilder text, int count);

        /** 
            * Eine Funktion um (Button)text auszulesen
            * 
            * Beispiel: Titel des "Playing Now"-Buttons (wegen "&")
            * 
            * Handle von Fenster bekommen
            * Handle von Button bekommen
            * 
            * string title = Win32.GetText(hButton);
            * 
            */
        public static string GetText(int hWnd)
        {
            // The length excludes the terminating null, so the buffer and the count passed to
            // GetWindowText both add one; a control with no text gives length 0 and an empty
            // string.
            int len = SendMessage(hWnd, WM_GETTEXTLENGTH, 0, 0);
            StringBuilder buffer = new StringBuilder(len + 1);
            // GetWindowText copies at most count minus one characters, so a count of len + 1 fits
            // all len characters.
            GetWindowText(hWnd, buffer, len + 1);
            return buffer.ToString();
        }

        /** 
         * Funktion um auf einen Button zu klicken
         * 
         * Kopie der Mausaktionen auf Button: mouse-up & mouse-down
         */
        public static void PressButton(int hWnd)
        {
            // Messages an den Button parsen. Nur "Maus runter" reicht nicht aus, da noch nich vollständig gedrückt
            SendMessage(hWnd, WM_LBUTTONDOWN, 0, 0);
            // The short pause between press and release lets the target control register the press
            // before the release arrives.
            Thread.Sleep(100);
            SendMessage(hWnd, WM_LBUTTONUP, 0, 0);
        }

    } // End of class
}
