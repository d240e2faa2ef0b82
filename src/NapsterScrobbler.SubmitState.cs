/*
 * Keeps a submission request together with its URL, parameter string and the Song being submitted,
 * passed as one object.
 */
using System.Net;

namespace NapsterScrobbler
{
    internal class SubmitState
    {
        public WebRequest Request;
        public string url;
        public string parameters;
        public Song song;

        public SubmitState(WebRequest request, string url, string parameters, Song song)
        {
            Request = request;
            this.url = url;
            this.parameters = parameters;
            this.song = song;
        }
    }
}
