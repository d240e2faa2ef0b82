/*
 * Borderless popup form that lists tag names, places itself to the right of a parent control and
 * lets the user pick one by click, Enter or type-ahead. ShowBalloon must be used to open it, since
 * it stores the parent that the Load handler reads to compute the position. Letters and digits
 * accumulate in a buffer and select the first tag whose start matches it, ignoring case. Choosing
 * a tag raises TagClickedEvent with the selected text, then closes and disposes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace NapsterScrobbler
{
	public class TagBalloon : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListBox lstBox;
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Names in the order given; type-ahead returns the first match in this order.
		/// </summary>
		private string[] tags;
		/// <summary>
		/// Letters and digits typed so far, always stored in upper case; matching ignores case.
		/// </summary>
		private string typedBuffer = "";
		private System.Windows.Forms.Control parent;

		public event TagClickedEvent TagClickedEvent;

		public TagBalloon(string[] tags)
		{
			this.tags = tags;
			InitializeComponent();
			lstBox.Items.AddRange(this.tags);

			this.ControlBox = false;
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.lstBox = new System.Windows.Forms.ListBox();
			this.SuspendLayout();
			// 
			// lstBox
			// 

            this.lstBox.SelectionMode = System.Windows.Forms.SelectionMode.One;
            this.lstBox.MultiColumn = true;
            this.lstBox.ColumnWidth = 350;
            this.lstBox.Size = new System.Drawing.Size(140, 270);
            

            this.lstBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lstBox.Location = new System.Drawing.Point(0, 0);
			this.lstBox.Name = "lstBox";
			this.lstBox.TabIndex = 0;
            this.lstBox.Font = new Font(new FontFamily("Courier New"), 8);
			this.lstBox.Click += new System.EventHandler(this.lstBox_Click);
			// 
			// TagBalloon
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(140, 270);
			this.Controls.Add(this.lstBox);
			this.Name = "TagBalloon";
			this.Load += new System.EventHandler(this.TagBalloon_Load);
			this.Deactivate += new System.EventHandler(this.TagBalloon_Deactivate);
            this.FormBorderStyle = FormBorderStyle.None;
			this.Leave += new System.EventHandler(this.TagBalloon_Leave);
			// The list has the focus, so the form previews its keys for the type-ahead and Enter.
			this.KeyPreview = true;
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TagBalloon_KeyDown);
			this.ResumeLayout(false);

		}
#endregion

		private void TagBalloon_Load(object sender, System.EventArgs e)
		{

            // Sizes the form to the widest item plus 5 pixels; the height stays at the designer's
            // 270.
            this.Width = 5 + getMaxWidth(this.lstBox);

            // Screen coordinates: 10 pixels past the parent's right edge, level with its top.
            int x = parent.PointToScreen(new Point(0, 0)).X + parent.Width + 10;
            int y = parent.PointToScreen(new Point(0, 0)).Y;

            int x_corr = 0;
            int y_corr = 0;

            // Shifts left or up by the overflow: with a working width of 1280, x of 1200 and width
            // 200, x_corr is 120 and the form lands at 1080.
            if (x + this.Width > Screen.PrimaryScreen.WorkingArea.Size.Width)
            {
                x_corr = x + this.Width - Screen.PrimaryScreen.WorkingArea.Size.Width;
            }

            if (y + this.Height > Screen.PrimaryScreen.WorkingArea.Size.Height)
            {
                y_corr = y + this.Height - Screen.PrimaryScreen.WorkingArea.Size.Height;
            }

            this.Location = new System.Drawing.Point(x - x_corr, y - y_corr);
            // Takes focus so that key presses reach TagBalloon_KeyDown.
            this.Select();
		}

        private int getMaxWidth(ListBox lstBox)
        {
            int maxWidth = 0;
            // Measures every item in the list's font and keeps the largest width; an empty list
            // gives 0.
            foreach (object o in lstBox.Items)
            {
                if (TextRenderer.MeasureText(o.ToString(), lstBox.Font).Width >= maxWidth)
                {
                    maxWidth = TextRenderer.MeasureText(o.ToString(), lstBox.Font).Width;
                }
            }
            return maxWidth;
        }
		public void ShowBalloon(Control parent)
		{
			this.parent = parent;
			this.Show();
		}
		private void TagBalloon_Leave(object sender, System.EventArgs e)
		{
			this.Close();
			this.Dispose();
		}

		private void lstBox_Click(object sender, System.EventArgs e)
		{
            selectTag();
			this.Close();
			this.Dispose();
		}

		private void TagBalloon_Deactivate(object sender, System.EventArgs e)
		{
			
		}

        private void refreshSelection()
        {
            string bestTag = getBestTag(this.typedBuffer);
            if (bestTag != null)
            {
                // Selection only moves when a match exists; otherwise the previous selection
                // stays.
                lstBox.SelectedItem = bestTag;
            }

        }

        private void selectTag()
        {
            // No event is raised when nothing is selected, but the form closes either way.
            if (lstBox.SelectedItems.Count > 0)
            {
                this.OnTagClicked(new TagClickedEventArgs((string)lstBox.SelectedItems[0]));
            }
            this.Close();
			this.Dispose();
        }

		private string getBestTag(string prefix)
		{
			foreach(string s in tags)
			{
				// Case-insensitive prefix test: Remove keeps the first prefix.Length characters of
				// s, so for prefix "RO" the tag "Rock" matches. The length check keeps Remove in
				// range for shorter tags, and an empty prefix matches the first tag.
				if (s.Length >= prefix.Length && (prefix.ToLower()) == (s.Remove(prefix.Length, s.Length - prefix.Length).ToLower()))
				{
					return s;
				}
			}
			return null;
		}

		private void TagBalloon_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Only A to Z, 0 to 9 on either the main row or the number pad, Enter and Backspace
			// are handled; any other key is ignored and never reaches the buffer.
			switch(e.KeyCode)
			{
				case Keys.D0:
				case Keys.NumPad0:
					this.TryKey("0");
					break;
				case Keys.D1:
				case Keys.NumPad1:
					this.TryKey("1");
					break;
				case Keys.D2:
				case Keys.NumPad2:
					this.TryKey("2");
					break;
				case Keys.D3:
				case Keys.NumPad3:
					this.TryKey("3");
					break;
				case Keys.D4:
				case Keys.NumPad4:
					this.TryKey("4");
					break;
				case Keys.D5:
				case Keys.NumPad5:
					this.TryKey("5");
					break;
				case Keys.D6:
				case Keys.NumPad6:
					this.TryKey("6");
					break;
				case Keys.D7:
				case Keys.NumPad7:
					this.TryKey("7");
					break;
				case Keys.D8:
				case Keys.NumPad8:
					this.TryKey("8");
					break;
				case Keys.D9:
				case Keys.NumPad9:
					this.TryKey("9");
					break;
				case Keys.A:
					this.TryKey("A");
					break;
				case Keys.B:
					this.TryKey("B");
					break;
				case Keys.C:
					this.TryKey("C");
					break;
				case Keys.D:
					this.TryKey("D");
					break;
				case Keys.E:
					this.TryKey("E");
					break;
				case Keys.F:
					this.TryKey("F");
					break;
				case Keys.G:
					this.TryKey("G");
					break;
				case Keys.H:
					this.TryKey("H");
					break;
				case Keys.I:
					this.TryKey("I");
					break;
				case Keys.J:
					this.TryKey("J");
					break;
				case Keys.K:
					this.TryKey("K");
					break;
				case Keys.L:
					this.TryKey("L");
					break;
				case Keys.M:
					this.TryKey("M");
					break;
				case Keys.N:
					this.TryKey("N");
					break;
				case Keys.O:
					this.TryKey("O");
					break;
				case Keys.P:
					this.TryKey("P");
					break;
				case Keys.Q:
					this.TryKey("Q");
					break;
				case Keys.R:
					this.TryKey("R");
					break;
				case Keys.S:
					this.TryKey("S");
					break;
				case Keys.T:
					this.TryKey("T");
					break;
				case Keys.U:
					this.TryKey("U");
					break;
				case Keys.V:
					this.TryKey("V");
					break;
				case Keys.W:
					this.TryKey("W");
					break;
				case Keys.X:
					this.TryKey("X");
					break;
				case Keys.Y:
					this.TryKey("Y");
					break;
				case Keys.Z:
					this.TryKey("Z");
					break;
				case Keys.Enter:
					this.selectTag();
					break;
				case Keys.Back:
					// Backspace trims one character, and once the buffer is empty the form closes.
					if(this.typedBuffer.Length > 0)
						this.typedBuffer = this.typedBuffer.Remove(typedBuffer.Length-1, 1);
					if(this.typedBuffer == "")
						this.Close();
					this.refreshSelection();
					break;
			}
		}

		private void TryKey(string s)
		{
			this.typedBuffer += s;
			this.refreshSelection();

		}

		#region Event stuff

		protected virtual void OnTagClicked(TagClickedEventArgs e) 
		{
			// Raised only when a handler is attached.
			if (TagClickedEvent != null) TagClickedEvent(this, e);
		}
		#endregion
	}
}
