/*
 * Delegate and event data carrying the tag text chosen in the popup.
 */
using System;

namespace NapsterScrobbler
{
	public delegate void TagClickedEvent(object sender, TagClickedEventArgs args);
	
	public class TagClickedEventArgs : EventArgs
	{
		public string Tag;

		public TagClickedEventArgs(string s)
		{
			this.Tag = s;
		}
	}
}
