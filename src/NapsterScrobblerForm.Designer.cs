namespace NapsterScrobbler
{
    partial class NapsterScrobblerForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NapsterScrobblerForm));
            this.timer_Scrobble = new System.Windows.Forms.Timer(this.components);
            this.fldBrw_logfile = new System.Windows.Forms.FolderBrowserDialog();
            this.tray_scrobbler = new System.Windows.Forms.NotifyIcon(this.components);
            this.cntxt_tray = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tlstripmenuitem_show = new System.Windows.Forms.ToolStripMenuItem();
            this.tlstripmenuItem_Options = new System.Windows.Forms.ToolStripMenuItem();
            this.tlstripmenuitem_Exit = new System.Windows.Forms.ToolStripMenuItem();
            this.infoBox_LoginDetails = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.lbl_OptionUsername = new System.Windows.Forms.Label();
            this.txt_pass = new System.Windows.Forms.TextBox();
            this.txt_user = new System.Windows.Forms.TextBox();
            this.btn_save = new System.Windows.Forms.Button();
            this.btn_cancel = new System.Windows.Forms.Button();
            this.infoBox_Settings = new System.Windows.Forms.GroupBox();
            this.chkBox_Autostart = new System.Windows.Forms.CheckBox();
            this.btn_OptionLogFileChooser = new System.Windows.Forms.Button();
            this.txt_Logfile = new System.Windows.Forms.TextBox();
            this.lbl_OptionLogfile = new System.Windows.Forms.Label();
            this.tbctl_main = new System.Windows.Forms.TabControl();
            this.tabPage_nowplaying = new System.Windows.Forms.TabPage();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.lbl_Artist = new System.Windows.Forms.Label();
            this.lbl_time = new System.Windows.Forms.Label();
            this.lbl_title = new System.Windows.Forms.Label();
            this.lbl_Album = new System.Windows.Forms.Label();
            this.tabPage_Tags = new System.Windows.Forms.TabPage();
            this.cmbBox_SongToTag = new System.Windows.Forms.ComboBox();
            this.btn_ReloadTags = new System.Windows.Forms.Button();
            this.btn_SendTags = new System.Windows.Forms.Button();
            this.lbl_AlbumTag = new System.Windows.Forms.Label();
            this.lbl_TrackTag = new System.Windows.Forms.Label();
            this.lbl_ArtistTag = new System.Windows.Forms.Label();
            this.tagEditor_Track = new NapsterScrobbler.TagEditor();
            this.tagEditor_Album = new NapsterScrobbler.TagEditor();
            this.tagEditor_Artist = new NapsterScrobbler.TagEditor();
            this.tabPage_options = new System.Windows.Forms.TabPage();
            this.pnl_Options = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chk_changelogin = new System.Windows.Forms.CheckBox();
            this.lbl_enterpassword = new System.Windows.Forms.Label();
            this.lbl_OptionPassword = new System.Windows.Forms.Label();
            this.btn_Reset = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.chkBox_MSNNotification = new System.Windows.Forms.CheckBox();
            this.chkbox_StartMinimized = new System.Windows.Forms.CheckBox();
            this.tabPage_About = new System.Windows.Forms.TabPage();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.lbl_version = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lklbl_supportmail = new System.Windows.Forms.LinkLabel();
            this.lbl_AboutName = new System.Windows.Forms.Label();
            this.toolStrip_ProgressBarScrobbling = new System.Windows.Forms.ToolStripProgressBar();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolLbl_Status = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolLbl_Scrobbler = new System.Windows.Forms.ToolStripStatusLabel();
            this.label3 = new System.Windows.Forms.Label();
            this.cntxt_tray.SuspendLayout();
            this.infoBox_LoginDetails.SuspendLayout();
            this.tbctl_main.SuspendLayout();
            this.tabPage_nowplaying.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.tabPage_Tags.SuspendLayout();
            this.tabPage_options.SuspendLayout();
            this.pnl_Options.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.tabPage_About.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // timer_Scrobble
            // 
            this.timer_Scrobble.Tick += new System.EventHandler(this.timer_Scrobble_Tick);
            // 
            // tray_scrobbler
            // 
            this.tray_scrobbler.ContextMenuStrip = this.cntxt_tray;
            this.tray_scrobbler.Icon = ((System.Drawing.Icon)(resources.GetObject("tray_scrobbler.Icon")));
            this.tray_scrobbler.Text = " StreamScrobbler";
            this.tray_scrobbler.Visible = true;
            this.tray_scrobbler.DoubleClick += new System.EventHandler(this.tray_scrobbler_DoubleClick);
            // 
            // cntxt_tray
            // 
            this.cntxt_tray.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tlstripmenuitem_show,
            this.tlstripmenuItem_Options,
            this.tlstripmenuitem_Exit});
            this.cntxt_tray.Name = "cntxt_tray";
            this.cntxt_tray.Size = new System.Drawing.Size(123, 70);
            // 
            // tlstripmenuitem_show
            // 
            this.tlstripmenuitem_show.Name = "tlstripmenuitem_show";
            this.tlstripmenuitem_show.Size = new System.Drawing.Size(122, 22);
            this.tlstripmenuitem_show.Text = "Show";
            this.tlstripmenuitem_show.Click += new System.EventHandler(this.tlstripmenuitem_show_Click);
            // 
            // tlstripmenuItem_Options
            // 
            this.tlstripmenuItem_Options.Name = "tlstripmenuItem_Options";
            this.tlstripmenuItem_Options.Size = new System.Drawing.Size(122, 22);
            this.tlstripmenuItem_Options.Text = "Options";
            this.tlstripmenuItem_Options.Click += new System.EventHandler(this.tlstripmenuitem_Option_Click);
            // 
            // tlstripmenuitem_Exit
            // 
            this.tlstripmenuitem_Exit.Name = "tlstripmenuitem_Exit";
            this.tlstripmenuitem_Exit.Size = new System.Drawing.Size(122, 22);
            this.tlstripmenuitem_Exit.Text = "Exit";
            this.tlstripmenuitem_Exit.Click += new System.EventHandler(this.mnuItem_Exit_Click);
            // 
            // infoBox_LoginDetails
            // 
            this.infoBox_LoginDetails.Controls.Add(this.label1);
            this.infoBox_LoginDetails.Location = new System.Drawing.Point(15, 5);
            this.infoBox_LoginDetails.Name = "infoBox_LoginDetails";
            this.infoBox_LoginDetails.Size = new System.Drawing.Size(262, 80);
            this.infoBox_LoginDetails.TabIndex = 19;
            this.infoBox_LoginDetails.TabStop = false;
            this.infoBox_LoginDetails.Text = "Last.fm Login";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 47);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 13);
            this.label1.TabIndex = 19;
            this.label1.Text = "Password";
            // 
            // lbl_OptionUsername
            // 
            this.lbl_OptionUsername.AutoSize = true;
            this.lbl_OptionUsername.Location = new System.Drawing.Point(9, 53);
            this.lbl_OptionUsername.Name = "lbl_OptionUsername";
            this.lbl_OptionUsername.Size = new System.Drawing.Size(55, 13);
            this.lbl_OptionUsername.TabIndex = 18;
            this.lbl_OptionUsername.Text = "Username";
            // 
            // txt_pass
            // 
            this.txt_pass.Enabled = false;
            this.txt_pass.Location = new System.Drawing.Point(68, 78);
            this.txt_pass.Name = "txt_pass";
            this.txt_pass.PasswordChar = '*';
            this.txt_pass.Size = new System.Drawing.Size(89, 20);
            this.txt_pass.TabIndex = 16;
            this.txt_pass.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt_pass_KeyPress);
            // 
            // txt_user
            // 
            this.txt_user.Enabled = false;
            this.txt_user.Location = new System.Drawing.Point(68, 50);
            this.txt_user.Name = "txt_user";
            this.txt_user.Size = new System.Drawing.Size(89, 20);
            this.txt_user.TabIndex = 15;
            this.txt_user.Text = "Username";
            // 
            // btn_save
            // 
            this.btn_save.Location = new System.Drawing.Point(168, 242);
            this.btn_save.Name = "btn_save";
            this.btn_save.Size = new System.Drawing.Size(52, 23);
            this.btn_save.TabIndex = 17;
            this.btn_save.Text = "Save";
            this.btn_save.UseVisualStyleBackColor = true;
            this.btn_save.Click += new System.EventHandler(this.btn_Save_Click);
            // 
            // btn_cancel
            // 
            this.btn_cancel.Location = new System.Drawing.Point(226, 198);
            this.btn_cancel.Name = "btn_cancel";
            this.btn_cancel.Size = new System.Drawing.Size(51, 23);
            this.btn_cancel.TabIndex = 20;
            this.btn_cancel.Text = "Cancel";
            this.btn_cancel.UseVisualStyleBackColor = true;
            // 
            // infoBox_Settings
            // 
            this.infoBox_Settings.Location = new System.Drawing.Point(15, 94);
            this.infoBox_Settings.Name = "infoBox_Settings";
            this.infoBox_Settings.Size = new System.Drawing.Size(262, 85);
            this.infoBox_Settings.TabIndex = 21;
            this.infoBox_Settings.TabStop = false;
            this.infoBox_Settings.Text = "Settings";
            // 
            // chkBox_Autostart
            // 
            this.chkBox_Autostart.AutoSize = true;
            this.chkBox_Autostart.Location = new System.Drawing.Point(6, 68);
            this.chkBox_Autostart.Name = "chkBox_Autostart";
            this.chkBox_Autostart.Size = new System.Drawing.Size(165, 17);
            this.chkBox_Autostart.TabIndex = 3;
            this.chkBox_Autostart.Text = "Start Scrobbler with Windows";
            this.chkBox_Autostart.UseVisualStyleBackColor = true;
            // 
            // btn_OptionLogFileChooser
            // 
            this.btn_OptionLogFileChooser.Location = new System.Drawing.Point(224, 16);
            this.btn_OptionLogFileChooser.Name = "btn_OptionLogFileChooser";
            this.btn_OptionLogFileChooser.Size = new System.Drawing.Size(24, 23);
            this.btn_OptionLogFileChooser.TabIndex = 2;
            this.btn_OptionLogFileChooser.Text = "...";
            this.btn_OptionLogFileChooser.UseVisualStyleBackColor = true;
            this.btn_OptionLogFileChooser.Click += new System.EventHandler(this.btn_OptionLogFileChooser_Click);
            // 
            // txt_Logfile
            // 
            this.txt_Logfile.Location = new System.Drawing.Point(68, 19);
            this.txt_Logfile.Name = "txt_Logfile";
            this.txt_Logfile.Size = new System.Drawing.Size(150, 20);
            this.txt_Logfile.TabIndex = 1;
            // 
            // lbl_OptionLogfile
            // 
            this.lbl_OptionLogfile.AutoSize = true;
            this.lbl_OptionLogfile.Location = new System.Drawing.Point(9, 26);
            this.lbl_OptionLogfile.Name = "lbl_OptionLogfile";
            this.lbl_OptionLogfile.Size = new System.Drawing.Size(38, 13);
            this.lbl_OptionLogfile.TabIndex = 0;
            this.lbl_OptionLogfile.Text = "Logfile";
            // 
            // tbctl_main
            // 
            this.tbctl_main.Controls.Add(this.tabPage_nowplaying);
            this.tbctl_main.Controls.Add(this.tabPage_Tags);
            this.tbctl_main.Controls.Add(this.tabPage_options);
            this.tbctl_main.Controls.Add(this.tabPage_About);
            this.tbctl_main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbctl_main.Location = new System.Drawing.Point(0, 0);
            this.tbctl_main.Name = "tbctl_main";
            this.tbctl_main.SelectedIndex = 0;
            this.tbctl_main.Size = new System.Drawing.Size(300, 179);
            this.tbctl_main.TabIndex = 13;
            this.tbctl_main.SelectedIndexChanged += new System.EventHandler(this.tbctl_main_SelectedIndexChanged);
            // 
            // tabPage_nowplaying
            // 
            this.tabPage_nowplaying.Controls.Add(this.groupBox3);
            this.tabPage_nowplaying.Location = new System.Drawing.Point(4, 22);
            this.tabPage_nowplaying.Name = "tabPage_nowplaying";
            this.tabPage_nowplaying.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage_nowplaying.Size = new System.Drawing.Size(292, 153);
            this.tabPage_nowplaying.TabIndex = 0;
            this.tabPage_nowplaying.Text = "Now playing";
            this.tabPage_nowplaying.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.lbl_Artist);
            this.groupBox3.Controls.Add(this.lbl_time);
            this.groupBox3.Controls.Add(this.lbl_title);
            this.groupBox3.Controls.Add(this.lbl_Album);
            this.groupBox3.Location = new System.Drawing.Point(8, 6);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(270, 143);
            this.groupBox3.TabIndex = 5;
            this.groupBox3.TabStop = false;
            // 
            // lbl_Artist
            // 
            this.lbl_Artist.AutoSize = true;
            this.lbl_Artist.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_Artist.Location = new System.Drawing.Point(6, 11);
            this.lbl_Artist.Name = "lbl_Artist";
            this.lbl_Artist.Size = new System.Drawing.Size(68, 20);
            this.lbl_Artist.TabIndex = 0;
            this.lbl_Artist.Text = "no Artist";
            // 
            // lbl_time
            // 
            this.lbl_time.AutoSize = true;
            this.lbl_time.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_time.Location = new System.Drawing.Point(7, 84);
            this.lbl_time.Name = "lbl_time";
            this.lbl_time.Size = new System.Drawing.Size(54, 17);
            this.lbl_time.TabIndex = 2;
            this.lbl_time.Text = "no time";
            // 
            // lbl_title
            // 
            this.lbl_title.AutoSize = true;
            this.lbl_title.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_title.Location = new System.Drawing.Point(6, 47);
            this.lbl_title.Name = "lbl_title";
            this.lbl_title.Size = new System.Drawing.Size(60, 20);
            this.lbl_title.TabIndex = 3;
            this.lbl_title.Text = "no Title";
            // 
            // lbl_Album
            // 
            this.lbl_Album.AutoSize = true;
            this.lbl_Album.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_Album.Location = new System.Drawing.Point(7, 67);
            this.lbl_Album.Name = "lbl_Album";
            this.lbl_Album.Size = new System.Drawing.Size(67, 17);
            this.lbl_Album.TabIndex = 1;
            this.lbl_Album.Text = "no Album";
            // 
            // tabPage_Tags
            // 
            this.tabPage_Tags.Controls.Add(this.label3);
            this.tabPage_Tags.Controls.Add(this.cmbBox_SongToTag);
            this.tabPage_Tags.Controls.Add(this.btn_ReloadTags);
            this.tabPage_Tags.Controls.Add(this.btn_SendTags);
            this.tabPage_Tags.Controls.Add(this.lbl_AlbumTag);
            this.tabPage_Tags.Controls.Add(this.lbl_TrackTag);
            this.tabPage_Tags.Controls.Add(this.lbl_ArtistTag);
            this.tabPage_Tags.Controls.Add(this.tagEditor_Track);
            this.tabPage_Tags.Controls.Add(this.tagEditor_Album);
            this.tabPage_Tags.Controls.Add(this.tagEditor_Artist);
            this.tabPage_Tags.Location = new System.Drawing.Point(4, 22);
            this.tabPage_Tags.Name = "tabPage_Tags";
            this.tabPage_Tags.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage_Tags.Size = new System.Drawing.Size(292, 153);
            this.tabPage_Tags.TabIndex = 3;
            this.tabPage_Tags.Text = "Tags";
            this.tabPage_Tags.UseVisualStyleBackColor = true;
            // 
            // cmbBox_SongToTag
            // 
            this.cmbBox_SongToTag.FormattingEnabled = true;
            this.cmbBox_SongToTag.Location = new System.Drawing.Point(4, 7);
            this.cmbBox_SongToTag.Name = "cmbBox_SongToTag";
            this.cmbBox_SongToTag.Size = new System.Drawing.Size(281, 21);
            this.cmbBox_SongToTag.TabIndex = 8;
            this.cmbBox_SongToTag.Enter += new System.EventHandler(this.cmbBox_SongToTag_Enter);
            this.cmbBox_SongToTag.SelectedIndexChanged += new System.EventHandler(this.cmbBox_SongToTag_SelectedIndexChanged);
            // 
            // btn_ReloadTags
            // 
            this.btn_ReloadTags.Location = new System.Drawing.Point(85, 201);
            this.btn_ReloadTags.Name = "btn_ReloadTags";
            this.btn_ReloadTags.Size = new System.Drawing.Size(75, 23);
            this.btn_ReloadTags.TabIndex = 7;
            this.btn_ReloadTags.Text = "Reload";
            this.btn_ReloadTags.UseVisualStyleBackColor = true;
            this.btn_ReloadTags.Click += new System.EventHandler(this.btn_ReloadTags_Click);
            // 
            // btn_SendTags
            // 
            this.btn_SendTags.Location = new System.Drawing.Point(4, 201);
            this.btn_SendTags.Name = "btn_SendTags";
            this.btn_SendTags.Size = new System.Drawing.Size(75, 23);
            this.btn_SendTags.TabIndex = 6;
            this.btn_SendTags.Text = "Send Tags";
            this.btn_SendTags.UseVisualStyleBackColor = true;
            this.btn_SendTags.Click += new System.EventHandler(this.btn_SendTags_Click);
            // 
            // lbl_AlbumTag
            // 
            this.lbl_AlbumTag.AutoSize = true;
            this.lbl_AlbumTag.Location = new System.Drawing.Point(3, 84);
            this.lbl_AlbumTag.Name = "lbl_AlbumTag";
            this.lbl_AlbumTag.Size = new System.Drawing.Size(36, 13);
            this.lbl_AlbumTag.TabIndex = 5;
            this.lbl_AlbumTag.Text = "Album";
            // 
            // lbl_TrackTag
            // 
            this.lbl_TrackTag.AutoSize = true;
            this.lbl_TrackTag.Location = new System.Drawing.Point(3, 132);
            this.lbl_TrackTag.Name = "lbl_TrackTag";
            this.lbl_TrackTag.Size = new System.Drawing.Size(35, 13);
            this.lbl_TrackTag.TabIndex = 4;
            this.lbl_TrackTag.Text = "Track";
            // 
            // lbl_ArtistTag
            // 
            this.lbl_ArtistTag.AutoSize = true;
            this.lbl_ArtistTag.Location = new System.Drawing.Point(3, 36);
            this.lbl_ArtistTag.Name = "lbl_ArtistTag";
            this.lbl_ArtistTag.Size = new System.Drawing.Size(30, 13);
            this.lbl_ArtistTag.TabIndex = 3;
            this.lbl_ArtistTag.Text = "Artist";
            // 
            // tagEditor_Track
            // 
            this.tagEditor_Track.Location = new System.Drawing.Point(3, 147);
            this.tagEditor_Track.Name = "tagEditor_Track";
            this.tagEditor_Track.Size = new System.Drawing.Size(282, 35);
            this.tagEditor_Track.TabIndex = 2;
            // 
            // tagEditor_Album
            // 
            this.tagEditor_Album.Location = new System.Drawing.Point(3, 99);
            this.tagEditor_Album.Name = "tagEditor_Album";
            this.tagEditor_Album.Size = new System.Drawing.Size(282, 35);
            this.tagEditor_Album.TabIndex = 1;
            // 
            // tagEditor_Artist
            // 
            this.tagEditor_Artist.Location = new System.Drawing.Point(3, 49);
            this.tagEditor_Artist.Name = "tagEditor_Artist";
            this.tagEditor_Artist.Size = new System.Drawing.Size(282, 35);
            this.tagEditor_Artist.TabIndex = 0;
            // 
            // tabPage_options
            // 
            this.tabPage_options.Controls.Add(this.pnl_Options);
            this.tabPage_options.Location = new System.Drawing.Point(4, 22);
            this.tabPage_options.Name = "tabPage_options";
            this.tabPage_options.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage_options.Size = new System.Drawing.Size(292, 153);
            this.tabPage_options.TabIndex = 1;
            this.tabPage_options.Text = "Options";
            this.tabPage_options.UseVisualStyleBackColor = true;
            // 
            // pnl_Options
            // 
            this.pnl_Options.AutoScroll = true;
            this.pnl_Options.Controls.Add(this.groupBox1);
            this.pnl_Options.Controls.Add(this.btn_save);
            this.pnl_Options.Controls.Add(this.btn_Reset);
            this.pnl_Options.Controls.Add(this.groupBox2);
            this.pnl_Options.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnl_Options.Location = new System.Drawing.Point(3, 3);
            this.pnl_Options.Name = "pnl_Options";
            this.pnl_Options.Size = new System.Drawing.Size(286, 147);
            this.pnl_Options.TabIndex = 21;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chk_changelogin);
            this.groupBox1.Controls.Add(this.lbl_enterpassword);
            this.groupBox1.Controls.Add(this.lbl_OptionUsername);
            this.groupBox1.Controls.Add(this.lbl_OptionPassword);
            this.groupBox1.Controls.Add(this.txt_user);
            this.groupBox1.Controls.Add(this.txt_pass);
            this.groupBox1.Location = new System.Drawing.Point(15, 5);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(262, 104);
            this.groupBox1.TabIndex = 19;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Last.fm Login";
            // 
            // chk_changelogin
            // 
            this.chk_changelogin.AutoSize = true;
            this.chk_changelogin.Location = new System.Drawing.Point(12, 19);
            this.chk_changelogin.Name = "chk_changelogin";
            this.chk_changelogin.Size = new System.Drawing.Size(113, 17);
            this.chk_changelogin.TabIndex = 21;
            this.chk_changelogin.Text = "Change Logindata";
            this.chk_changelogin.UseVisualStyleBackColor = true;
            this.chk_changelogin.CheckedChanged += new System.EventHandler(this.chk_changelogin_CheckedChanged);
            // 
            // lbl_enterpassword
            // 
            this.lbl_enterpassword.AutoSize = true;
            this.lbl_enterpassword.ForeColor = System.Drawing.Color.Red;
            this.lbl_enterpassword.Location = new System.Drawing.Point(163, 50);
            this.lbl_enterpassword.Name = "lbl_enterpassword";
            this.lbl_enterpassword.Size = new System.Drawing.Size(0, 13);
            this.lbl_enterpassword.TabIndex = 20;
            // 
            // lbl_OptionPassword
            // 
            this.lbl_OptionPassword.AutoSize = true;
            this.lbl_OptionPassword.Location = new System.Drawing.Point(9, 81);
            this.lbl_OptionPassword.Name = "lbl_OptionPassword";
            this.lbl_OptionPassword.Size = new System.Drawing.Size(53, 13);
            this.lbl_OptionPassword.TabIndex = 19;
            this.lbl_OptionPassword.Text = "Password";
            // 
            // btn_Reset
            // 
            this.btn_Reset.Location = new System.Drawing.Point(226, 242);
            this.btn_Reset.Name = "btn_Reset";
            this.btn_Reset.Size = new System.Drawing.Size(51, 23);
            this.btn_Reset.TabIndex = 20;
            this.btn_Reset.Text = "Reset";
            this.btn_Reset.UseVisualStyleBackColor = true;
            this.btn_Reset.Click += new System.EventHandler(this.btn_Reset_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.chkBox_MSNNotification);
            this.groupBox2.Controls.Add(this.chkbox_StartMinimized);
            this.groupBox2.Controls.Add(this.chkBox_Autostart);
            this.groupBox2.Controls.Add(this.btn_OptionLogFileChooser);
            this.groupBox2.Controls.Add(this.txt_Logfile);
            this.groupBox2.Controls.Add(this.lbl_OptionLogfile);
            this.groupBox2.Location = new System.Drawing.Point(15, 115);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(262, 121);
            this.groupBox2.TabIndex = 21;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Settings";
            // 
            // chkBox_MSNNotification
            // 
            this.chkBox_MSNNotification.AutoSize = true;
            this.chkBox_MSNNotification.Location = new System.Drawing.Point(6, 91);
            this.chkBox_MSNNotification.Name = "chkBox_MSNNotification";
            this.chkBox_MSNNotification.Size = new System.Drawing.Size(216, 17);
            this.chkBox_MSNNotification.TabIndex = 5;
            this.chkBox_MSNNotification.Text = "Send \"Now playing\" to MSN Messenger";
            this.chkBox_MSNNotification.UseVisualStyleBackColor = true;
            // 
            // chkbox_StartMinimized
            // 
            this.chkbox_StartMinimized.AutoSize = true;
            this.chkbox_StartMinimized.Location = new System.Drawing.Point(6, 45);
            this.chkbox_StartMinimized.Name = "chkbox_StartMinimized";
            this.chkbox_StartMinimized.Size = new System.Drawing.Size(96, 17);
            this.chkbox_StartMinimized.TabIndex = 4;
            this.chkbox_StartMinimized.Text = "Start minimized";
            this.chkbox_StartMinimized.UseVisualStyleBackColor = true;
            // 
            // tabPage_About
            // 
            this.tabPage_About.Controls.Add(this.richTextBox1);
            this.tabPage_About.Controls.Add(this.lbl_version);
            this.tabPage_About.Controls.Add(this.label2);
            this.tabPage_About.Controls.Add(this.lklbl_supportmail);
            this.tabPage_About.Controls.Add(this.lbl_AboutName);
            this.tabPage_About.Location = new System.Drawing.Point(4, 22);
            this.tabPage_About.Name = "tabPage_About";
            this.tabPage_About.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage_About.Size = new System.Drawing.Size(292, 153);
            this.tabPage_About.TabIndex = 2;
            this.tabPage_About.Text = "About";
            this.tabPage_About.UseVisualStyleBackColor = true;
            // 
            // richTextBox1
            // 
            this.richTextBox1.Location = new System.Drawing.Point(7, 106);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.ReadOnly = true;
            this.richTextBox1.Size = new System.Drawing.Size(277, 163);
            this.richTextBox1.TabIndex = 4;
            this.richTextBox1.Text = resources.GetString("richTextBox1.Text");
            // 
            // lbl_version
            // 
            this.lbl_version.AutoSize = true;
            this.lbl_version.Location = new System.Drawing.Point(117, 54);
            this.lbl_version.Name = "lbl_version";
            this.lbl_version.Size = new System.Drawing.Size(0, 13);
            this.lbl_version.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(67, 67);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(139, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "report bugs and requests to:";
            // 
            // lklbl_supportmail
            // 
            this.lklbl_supportmail.AutoSize = true;
            this.lklbl_supportmail.Location = new System.Drawing.Point(57, 80);
            this.lklbl_supportmail.Name = "lklbl_supportmail";
            this.lklbl_supportmail.Size = new System.Drawing.Size(169, 13);
            this.lklbl_supportmail.TabIndex = 1;
            this.lklbl_supportmail.TabStop = true;
            this.lklbl_supportmail.Tag = "";
            this.lklbl_supportmail.Text = "support@mail.example";
            // 
            // lbl_AboutName
            // 
            this.lbl_AboutName.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_AboutName.AutoSize = true;
            this.lbl_AboutName.Font = new System.Drawing.Font("Tahoma", 12F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_AboutName.Location = new System.Drawing.Point(66, 35);
            this.lbl_AboutName.Name = "lbl_AboutName";
            this.lbl_AboutName.Size = new System.Drawing.Size(150, 19);
            this.lbl_AboutName.TabIndex = 0;
            this.lbl_AboutName.Text = "NapsterScrobbler";
            // 
            // toolStrip_ProgressBarScrobbling
            // 
            this.toolStrip_ProgressBarScrobbling.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStrip_ProgressBarScrobbling.Name = "toolStrip_ProgressBarScrobbling";
            this.toolStrip_ProgressBarScrobbling.Size = new System.Drawing.Size(80, 19);
            this.toolStrip_ProgressBarScrobbling.ToolTipText = "Scrobblemeter";
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolLbl_Status,
            this.toolLbl_Scrobbler,
            this.toolStrip_ProgressBarScrobbling});
            this.statusStrip.Location = new System.Drawing.Point(0, 179);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.ShowItemToolTips = true;
            this.statusStrip.Size = new System.Drawing.Size(300, 25);
            this.statusStrip.SizingGrip = false;
            this.statusStrip.TabIndex = 1;
            // 
            // toolLbl_Status
            // 
            this.toolLbl_Status.AutoSize = false;
            this.toolLbl_Status.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolLbl_Status.Image = ((System.Drawing.Image)(resources.GetObject("toolLbl_Status.Image")));
            this.toolLbl_Status.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolLbl_Status.Name = "toolLbl_Status";
            this.toolLbl_Status.Size = new System.Drawing.Size(25, 20);
            this.toolLbl_Status.Click += new System.EventHandler(this.toolLbl_Status_Click);
            // 
            // toolLbl_Scrobbler
            // 
            this.toolLbl_Scrobbler.AutoSize = false;
            this.toolLbl_Scrobbler.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            this.toolLbl_Scrobbler.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
            this.toolLbl_Scrobbler.Name = "toolLbl_Scrobbler";
            this.toolLbl_Scrobbler.Size = new System.Drawing.Size(180, 20);
            this.toolLbl_Scrobbler.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 185);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(254, 13);
            this.label3.TabIndex = 9;
            this.label3.Text = "Press CTRL+T in the editor for tag recommendations";
            // 
            // NapsterScrobblerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(300, 204);
            this.Controls.Add(this.tbctl_main);
            this.Controls.Add(this.statusStrip);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "NapsterScrobblerForm";
            this.Text = "NapsterScrobbler-Not connected";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.NapsterScrobblerForm_FormClosed);
            this.Resize += new System.EventHandler(this.NapsterScrobblerForm_Resize);
            this.cntxt_tray.ResumeLayout(false);
            this.infoBox_LoginDetails.ResumeLayout(false);
            this.infoBox_LoginDetails.PerformLayout();
            this.tbctl_main.ResumeLayout(false);
            this.tabPage_nowplaying.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.tabPage_Tags.ResumeLayout(false);
            this.tabPage_Tags.PerformLayout();
            this.tabPage_options.ResumeLayout(false);
            this.pnl_Options.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.tabPage_About.ResumeLayout(false);
            this.tabPage_About.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Timer timer_Scrobble;
        private System.Windows.Forms.FolderBrowserDialog fldBrw_logfile;
        private System.Windows.Forms.NotifyIcon tray_scrobbler;
        private System.Windows.Forms.ContextMenuStrip cntxt_tray;
        private System.Windows.Forms.GroupBox infoBox_LoginDetails;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lbl_OptionUsername;
        private System.Windows.Forms.TextBox txt_pass;
        private System.Windows.Forms.TextBox txt_user;
        private System.Windows.Forms.Button btn_save;
        private System.Windows.Forms.Button btn_cancel;
        private System.Windows.Forms.GroupBox infoBox_Settings;
        private System.Windows.Forms.CheckBox chkBox_Autostart;
        private System.Windows.Forms.Button btn_OptionLogFileChooser;
        private System.Windows.Forms.TextBox txt_Logfile;
        private System.Windows.Forms.Label lbl_OptionLogfile;
        private System.Windows.Forms.TabControl tbctl_main;
        private System.Windows.Forms.TabPage tabPage_nowplaying;
        private System.Windows.Forms.Label lbl_time;
        private System.Windows.Forms.Label lbl_Artist;
        private System.Windows.Forms.Label lbl_Album;
        private System.Windows.Forms.Label lbl_title;
        private System.Windows.Forms.TabPage tabPage_options;
        private System.Windows.Forms.Panel pnl_Options;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label lbl_OptionPassword;
        private System.Windows.Forms.Button btn_Reset;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.TabPage tabPage_About;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.LinkLabel lklbl_supportmail;
        private System.Windows.Forms.Label lbl_AboutName;
        private System.Windows.Forms.Label lbl_version;
        private System.Windows.Forms.Label lbl_enterpassword;
        private System.Windows.Forms.ToolStripStatusLabel toolLbl_Status;
        private System.Windows.Forms.ToolStripProgressBar toolStrip_ProgressBarScrobbling;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel toolLbl_Scrobbler;
        private System.Windows.Forms.ToolStripMenuItem tlstripmenuitem_show;
        private System.Windows.Forms.ToolStripMenuItem tlstripmenuItem_Options;
        private System.Windows.Forms.ToolStripMenuItem tlstripmenuitem_Exit;
        private System.Windows.Forms.CheckBox chk_changelogin;
        private System.Windows.Forms.CheckBox chkbox_StartMinimized;
        private System.Windows.Forms.CheckBox chkBox_MSNNotification;
        private System.Windows.Forms.TabPage tabPage_Tags;
        private TagEditor tagEditor_Artist;
        private System.Windows.Forms.Label lbl_AlbumTag;
        private System.Windows.Forms.Label lbl_TrackTag;
        private System.Windows.Forms.Label lbl_ArtistTag;
        private TagEditor tagEditor_Track;
        private TagEditor tagEditor_Album;
        private System.Windows.Forms.Button btn_ReloadTags;
        private System.Windows.Forms.Button btn_SendTags;
        private System.Windows.Forms.ComboBox cmbBox_SongToTag;
        private System.Windows.Forms.RichTextBox richTextBox1;
        private System.Windows.Forms.Label label3;
    }
}
