/*
 * Text box control for entering tags as a semicolon-separated list, with autocompletion from two
 * supplied tag lists. setTags fills the box from preset tags and merges user favourites ahead of
 * the other list into one lookup list. While typing, the text after the last semicolon is
 * completed inline from that list. Ctrl+T toggles a TagBalloon listing all names, whose pick is
 * inserted at the caret. getTags parses the text back into trimmed, de-duplicated names.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace NapsterScrobbler
{
	public class TagEditor : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.RichTextBox richEdt_Tags;
       
        /// <summary>
        /// User favourites come first, then the other list; both lookups return the first match in
        /// this order.
        /// </summary>
        private List<Tag> tagList_All = new List<Tag>();
		private List<Tag> tags_Autocomplete_lastFm = new List<Tag>();
        private List<Tag> tags_Autocomplete_user = new List<Tag>();

		private TagBalloon balloon;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public TagEditor()
		{
			InitializeComponent();
		}

		public void setTags(List<Tag> tags_Preset, List<Tag> tags_lastFM, List<Tag> tags_userFavs)
		{
            List<string> tags_txt_temp = new List<string>();
            foreach(Tag t in tags_Preset)
            {
                tags_txt_temp.Add(t.Name);
            }
            richEdt_Tags.Text = "";
            foreach (string t in removeDuplicates(tags_txt_temp.ToArray()))
            {
                // Each tag is followed by "; ", so the text ends with a trailing separator that
                // getTags later discards as an empty entry.
                richEdt_Tags.Text += t + "; ";
            }
            tags_Autocomplete_lastFm = tags_lastFM;
            tags_Autocomplete_user = tags_userFavs;
            tagList_All = new List<Tag>();
            tagList_All.AddRange(tags_Autocomplete_user);
            tagList_All.AddRange(tags_Autocomplete_lastFm);
		}

        private void showBalloon()
        {
            string[] tagList = new string[tagList_All.Count];
            int counter = 0;
            foreach (Tag t in tagList_All)
            {
                tagList[counter++] = t.Name;
            }

            balloon = new TagBalloon(tagList);
            balloon.TagClickedEvent += new TagClickedEvent(balloon_TagClickedEvent);
            balloon.ShowBalloon(richEdt_Tags);
        }

        void balloon_TagClickedEvent(object sender, TagClickedEventArgs args)
        {
            // Replaces the current selection, or inserts at the caret, and appends the separator.
            richEdt_Tags.SelectedText = args.Tag + "; ";
        }

		private void richEdt_Tags_Leave(object sender, System.EventArgs e)
		{
			if(balloon != null)
			{
				balloon.Close();
				balloon.Dispose();
				balloon = null;
			}
		}


		public int CurrentColumn
		{
			get 
			{ 
				return richEdt_Tags.SelectionStart - richEdt_Tags.GetFirstCharIndexOfCurrentLine() + 1; // (The getFirstInLine adresses the position at offset 0 btw)
			}
		}

		public int CurrentLine
		{
			get 
			{ 
				return richEdt_Tags.GetLineFromCharIndex(richEdt_Tags.SelectionStart) + 1; // Addresses are zero based...
			}
		}

	
		public string[] getTags()
		{
            string tagList = richEdt_Tags.Text;

            // Line breaks are removed rather than treated as separators, so text split across
            // lines without a semicolon joins into one tag.
            tagList = tagList.Replace("\r", "").Replace("\n", "");

            string[] tagArr = tagList.Split(new char[] { ';' });
            return removeDuplicates(tagArr);
		}

        public static string[] removeDuplicates(string[] list)
        {
            List<string> outList = new List<string>();

            foreach (string s in list)
            {
                bool isDuplicate = false;
                foreach (string s2 in outList)
                {
                    // Compares trimmed, lowercased text: "rock; Rock ;jazz;" yields rock and jazz,
                    // keeping the first spelling and dropping empty entries.
                    if (s2.Trim().ToLower() == s.Trim().ToLower())
                    {
                        isDuplicate = true;
                    }
                }

                if (!isDuplicate)
                {
                    string trimmedTag = s.Trim();
                    if (trimmedTag.Length > 0)
                    {
                        outList.Add(trimmedTag);
                    }
                }
            }

            return outList.ToArray();
        }

		private void richEdt_Tags_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			int currentPos = richEdt_Tags.SelectionStart;

			switch(e.KeyCode)
			{
				// Navigation, deletion and modifier keys skip completion, so Backspace can remove
				// a completed suffix without it coming back.
				case Keys.Back:
				case Keys.Tab:
				case Keys.ShiftKey:
				case Keys.Left:
				case Keys.Up:
				case Keys.Right:
				case Keys.Down:
				case Keys.Delete:
				case Keys.Menu:
				case Keys.ControlKey:
					return;
			}

			string typedText = getTypedTagPrefix();
			
			if(typedText.Trim().Length <= 0)
				return;

			string bestTag = getBestTag(typedText);
			if(bestTag == null)
				return;

			// Inserts the rest of the match at the caret and selects it, so the next keystroke
			// replaces it: typed "ro" with tag "Rock" inserts "ck". The match is lowercased, while
			// the typed part keeps its case.
			string complete = bestTag.Substring(typedText.Length);

			richEdt_Tags.SelectedText = complete;
			richEdt_Tags.SelectionStart = currentPos;
			richEdt_Tags.SelectionLength = complete.Length;
		}

		private string getBestTag(string prefix)
		{
            string temp_tag;

            foreach (Tag t in tagList_All)
			{
                temp_tag = t.Name.Trim().ToLower();

				// TrimStart with an empty array removes leading whitespace.
				prefix = prefix.TrimStart(new char[]{}).ToLower();
				if (temp_tag.StartsWith( prefix ))
				{
					return temp_tag;
				}
			}
			return null;
		}

		private string getTypedTagPrefix()
		{
			string text = richEdt_Tags.Text;
			int currentPosition = richEdt_Tags.SelectionStart;
			
			// Scans back from the character before the caret to the nearest semicolon; with none,
			// the loop ends at -1 and the start becomes 0.
			currentPosition--;

			for(; currentPosition >= 0 ; currentPosition--)
			{
				if(text[currentPosition] == ';')
				{
					currentPosition++;
					break;
				}
			}

			if(currentPosition == -1)
				currentPosition = 0;

			// Skips spaces after the separator: for "rock; ja" with the caret at 8, the start
			// moves from 5 to 6 and the prefix is "ja".
			for(;currentPosition <= richEdt_Tags.SelectionStart-1 && text[currentPosition] == ' '; currentPosition++);

			string prefix = text.Substring(currentPosition, richEdt_Tags.SelectionStart - currentPosition);

			return prefix;
		}

		private void richEdt_Tags_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode == Keys.T && e.Modifiers == Keys.Control)
			{
				// Ctrl+T closes an open balloon or opens a new one.
				if(balloon != null && balloon.Visible)
				{
					balloon.Close();
					balloon.Dispose();
					balloon = null;
				}
				else
				{
					showBalloon();
				}
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.richEdt_Tags = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // richEdt_Tags
            // 
            this.richEdt_Tags.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richEdt_Tags.Location = new System.Drawing.Point(0, 0);
            this.richEdt_Tags.Name = "richEdt_Tags";
            this.richEdt_Tags.Size = new System.Drawing.Size(287, 179);
            this.richEdt_Tags.TabIndex = 0;
            this.richEdt_Tags.Text = "";
            this.richEdt_Tags.Leave += new System.EventHandler(this.richEdt_Tags_Leave);
            this.richEdt_Tags.KeyDown += new System.Windows.Forms.KeyEventHandler(this.richEdt_Tags_KeyDown);
            this.richEdt_Tags.KeyUp += new System.Windows.Forms.KeyEventHandler(this.richEdt_Tags_KeyUp);
            // 
            // TagEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.richEdt_Tags);
            this.Name = "TagEditor";
            this.Size = new System.Drawing.Size(287, 179);
            this.ResumeLayout(false);

		}
		#endregion
	}
}
