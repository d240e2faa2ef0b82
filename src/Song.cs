/*
 * Represents one played track: artist, title, album, its length, and the start time taken from the
 * UTC clock at construction. Two songs count as equal when artist, title and PlayTime match. The
 * hash is built from those same three values, so equal songs hash alike. A separate counter only
 * grows through tick, and CountsNeeded gives half the length.
 */
using System;

namespace NapsterScrobbler
{
    /// <summary>
    /// This class represents a audio-track 
    /// </summary>
	[Serializable()]
    public class Song
    {
        /// <summary>
        /// Time, scrobbled and counter are marked NonSerialized, so binary serialization omits them
        /// while the track data is kept.
        /// </summary>
        [NonSerialized]
        private int time;
        /// <summary> all Time (1..x): Song Lenth </summary>
        private int allTime;
        
        /// <summary> time in unix-Format when the song was started playing </summary>
        private int startPlaying;
        
        private String artist;
        private String album;
        private String title;
        
        [NonSerialized]
        private Boolean scrobbled;
        [NonSerialized]
        private int counter;

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public string Artist
        {
            get { return artist; }
            set { artist = value; }
        }

        public string Album
        {
            get { return album; }
            set { album = value; }
        }

        internal int Time
        {
            get { return this.time; }
            set { this.time = value; }
        }

        public int PlayTime
        {
            get { return this.allTime; }
            set { this.allTime = value; }
        }

        public bool Scrobbled
        {
            get { return scrobbled; }
            set { scrobbled = value; }
        }


        public int Counter
        {
            get { return counter; }
        }

        /// <summary> start time in seconds since 1.1.1970 </summary>
        public int StartPlaying
        {
            get { return startPlaying; }
            set { this.startPlaying = value; }
        }

        public int CountsNeeded
        {
            // Integer division rounds down: a PlayTime of 241 gives 120, and 1 gives 0.
            get { return this.allTime / 2; }
        }


        public bool isEmpty
        {
            // Both constructors set time to 0, so a song stays empty until Time is assigned a
            // nonzero value.
            get { return (artist == "" || title == "" || time == 0); }
        }


        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="playtime">the length of the song</param>
        /// <param name="artist">new artist string</param>
        /// <param name="title">new title string</param>
        /// <param name="album">new album string</param>
        public Song(int playtime, String artist, String title, String album)
        {
            this.time = 0;
            this.allTime = playtime;
            this.artist = artist;
            this.title = title;
            this.album = album;
            this.scrobbled = false;
            this.counter = 0;

            // Seconds since the Unix epoch in UTC, truncated to an int.
            TimeSpan timeSpanPlayStart = DateTime.UtcNow - new DateTime(1970, 1, 1);
            this.startPlaying = (int)timeSpanPlayStart.TotalSeconds;
        }


        /// <summary>
        /// default constructor
        /// </summary>
        public Song()
        {
            time = allTime = 0;
            artist = title = album = "";
            scrobbled = false;
            counter = 0;
            startPlaying = 0;
        }


        public override bool Equals(object obj)
        {
            try
            {
                // A non-Song argument throws InvalidCastException, and a null one throws on the
                // property access below; both fall back to base.Equals, which compares references
                // and gives false for null.
                Song comperableObj = (Song)obj;

                return comperableObj.Artist == this.Artist && comperableObj.Title == this.Title && comperableObj.PlayTime == this.PlayTime;
            }
            catch
            {
                return base.Equals(obj);
            }
        }

        public override int GetHashCode()
        {
            // Uses the same three values as Equals, which keeps hash codes consistent for equal
            // songs.
            string strToHash = artist + title + PlayTime.ToString();
            return strToHash.GetHashCode();
        }

        internal void tick()
        {
            counter++;
        }



        /// <summary>
        /// returns a string representation of a song
        /// </summary>
        /// <returns>String</returns>
        public override String ToString()
        {
            // For artist "A", title "T" and album "X" this gives "A - T( X )".
            return this.artist + " - " + this.title + "( " + this.album + " )";
        }

    }
}
