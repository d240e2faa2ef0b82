/*
 * Keeps a now-playing request together with its URL, parameter string and Song, so all four can be
 * passed as one object.
 */
using System.Net;

namespace NapsterScrobbler
{
    internal class NowPlayingState
    {
        public WebRequest Request;
        public string url;
        public string parameters;
        public Song song;

        public NowPlayingState(WebRequest request, string url, string parameters, Song song)
        {
            Request = request;
            this.url = url;
            this.parameters = parameters;
            this.song = song;
        }
    }
}
