using System;

namespace NapsterScrobbler
{
    /// <summary>
    /// Passes a finished Tags result to listeners once a tag request completes.
    /// </summary>
    public class TagsLoadedEventArgs : EventArgs
    {
        private Tags tags;

        public Tags Tags
        {
            get { return tags; }
        }

        public TagsLoadedEventArgs(Tags tags)
        {
            this.tags = tags;
        }
    }
}
