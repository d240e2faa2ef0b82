/*
 * Groups the tag lists gathered for one song: top tags for its artist, track and album, and the
 * user's own tags overall and per artist, album and track. The song is fixed at construction and
 * read-only afterwards. Every list is settable and stays null until assigned.
 */
using System.Collections.Generic;

namespace NapsterScrobbler
{
    public class Tags
    {
        Song referenceSong;
        List<Tag> topTagsArtist;
        List<Tag> topTagsTrack;
        List<Tag> topTagsAlbum;

        List<Tag> userTagsAll;
        List<Tag> userTagsArtist;
        List<Tag> userTagsTrack;
        List<Tag> userTagsAlbum;

        public List<Tag> TopTagsArtist
        {
            get { return topTagsArtist; }
            set { topTagsArtist = value; }
        }

        public List<Tag> TopTagsTrack
        {
            get { return topTagsTrack; }
            set { topTagsTrack = value; }
        }

        public List<Tag> TopTagsAlbum
        {
            get { return topTagsAlbum; }
            set { topTagsAlbum = value; }
        }

        public List<Tag> UserTagsAll
        {
            get { return userTagsAll; }
            set { userTagsAll = value; }
        }

        public List<Tag> UserTagsArtist
        {
            get { return userTagsArtist; }
            set { userTagsArtist = value; }
        }
        
        public List<Tag> UserTagsAlbum
        {
            get { return userTagsAlbum; }
            set { userTagsAlbum = value; }
        }

        public List<Tag> UserTagsTrack
        {
            get { return userTagsTrack; }
            set { userTagsTrack = value; }
        }

        public Song ReferenceSong
        {
            get { return referenceSong; }
        }

        /// <summary>
        /// Only the reference song is set here; callers must assign the lists before reading them,
        /// as the getters return null otherwise.
        /// </summary>
        public Tags(Song s)
        {
            referenceSong = s;
        }
    }
}
