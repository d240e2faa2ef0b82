/*
 * Keeps a tag request with its URL, the Tags object to fill and a TagType saying which tag list
 * the request is for.
 */
using System.Net;

namespace NapsterScrobbler
{
    internal class TagRequestState
    {
        /// <summary>
        /// Top tags come per artist, album or track, and user tags add an all-items case, giving
        /// seven kinds.
        /// </summary>
        internal enum TagType
        {
            TopTagsArtist,
            TopTagsAlbum,
            TopTagsTrack,
            UserTagsAll,
            UserTagsArtist,
            UserTagsAlbum,
            UserTagsTrack
        }

        public WebRequest   Request;
        public string       url;
        public Tags         tags;
        internal TagType    tagType;

        internal TagRequestState(WebRequest request,
                                 string url,
                                 Tags tags,
                                 TagType tagType)
        {
            Request = request;
            this.url = url;
            this.tags = tags;
            this.tagType = tagType;
        }
    }
}
