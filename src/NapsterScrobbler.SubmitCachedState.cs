/*
 * Keeps a request together with its URL, parameter string and the CachedSong it submits, so all
 * four can be passed as one object.
 */
using System.Net;

namespace NapsterScrobbler
{
    internal class SubmitCachedState
    {
        public WebRequest   Request;
        public string       url;
        public string       parameters;
        public CachedSong   song;

        public SubmitCachedState(WebRequest request, string url, string parameters, CachedSong song)
        {
            Request = request;
            this.url = url;
            this.parameters = parameters;
            this.song = song;
        }
    }
}
