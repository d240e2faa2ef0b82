/*
 * Plain data holder for one tag: its name, a count and a URL.
 */
using System;

namespace NapsterScrobbler
{
    [Serializable]
    public class Tag
    {
        private string name;
        private int count;
        private string url;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public int Count
        {
            get { return count; }
            set { count = value; }
        }

        public string URL
        {
            get { return url; }
            set { url = value; }
        }

        public Tag(string name, int count, string url)
        {
            this.name = name;
            this.count = count;
            this.url = url;
        }

        /// <summary>
        /// Defaults to empty strings and a count of 0, so a parameterless instance never carries
        /// null text.
        /// </summary>
        public Tag()
        {
            this.name = "";
            this.count = 0;
            this.url = "";
        }
    }
}
