using System;

namespace NapsterScrobbler
{
    /// <summary>
    /// Raised when all tag lists of a request have arrived.
    /// </summary>
    public delegate void TagsLoadedEvent(object sender, TagsLoadedEventArgs args);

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
