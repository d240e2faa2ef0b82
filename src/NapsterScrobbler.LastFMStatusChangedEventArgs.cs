/*
 * Passes the result of a login attempt to event handlers as a connected flag plus a response
 * string.
 */
using System;

namespace NapsterScrobbler
{
    /// <summary>
    /// Raised when a login attempt ends, with or without success.
    /// </summary>
    public delegate void LastFMStatusChangedEvent(object sender, LastFMStatusChangedEventArgs args);

    public class LastFMStatusChangedEventArgs : EventArgs
    {
        private bool    connected;
        private string  response;

        public string Response
        {
            get { return response; }
        }

        public bool Connected
        {
            get { return connected; }
        }

        /// <summary>
        /// Both values are set only here, and the properties have no setters, so every handler sees
        /// the same result.
        /// </summary>
        public LastFMStatusChangedEventArgs(bool connected, string response)
        {
            this.connected = connected;
            this.response = response;
        }
    }
}
