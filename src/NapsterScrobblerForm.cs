/*
 * Polls the running Napster player once a second through Win32 window handles, reads elapsed time,
 * length, artist, album and title from its Static text controls, and turns them into Last.fm
 * now-playing notices and scrobble submissions through one Audioscrobbler instance. The timer tick
 * compares each read with scrobbleSong, the single song tracked between ticks, and hands it to
 * submitSong when the player stops or a different song starts. Accepted songs feed a ten-entry
 * history used by the Tags tab. The configuration is loaded in the constructor before the option
 * controls and the scrobbler are set up, and the timer only starts once a username exists. Tag
 * lookups run asynchronously and report back through an event that is matched against refTags,
 * while optional MSN Messenger updates go out as WM_COPYDATA messages.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Threading;
using Microsoft.Win32;

using System.IO;

using NapsterScrobbler.Properties;

namespace NapsterScrobbler
{
    public partial class NapsterScrobblerForm : Form
    {

        #region Variablen und Konstanten

        
        /// <summary>
        /// Full path of scrobbler.conf in a product-named folder under the user's application-data
        /// folder; set in the constructor and reused by every later Save.
        /// </summary>
        private String confFile; 

        /// <summary>
        /// One scrobbler for the form's lifetime. Login changes go through changeLoginData, so the
        /// event subscriptions made in the constructor stay attached. It is disposed in FormClosed.
        /// </summary>
        private Audioscrobbler scrobbler;
        /// <summary>
        /// Settings loaded in the constructor. Changes made in memory, such as the username cleared
        /// on BADAUTH, are only written to disk when btn_Save_Click calls Save.
        /// </summary>
        private Configuration config;
        
        #region Window-Handles of napster:
        /// <summary>
        /// Handles of Napster's Static text controls. checkNapsterControls refreshes them on every
        /// timer tick before readPlayingSong reads them, and a handle is zero when its control was
        /// not found.
        /// </summary>
        private int handle_playingTime;
        private int handle_Length;
        private int handle_Artist;
        private int handle_Song;
        private int handle_Album;
        private int handle_MainApp; //Haupthandle (window ist verkleinert, weitere handles sind weiterhin verfügbar)
        #endregion

        
        /// <summary>
        /// Tracked across ticks: replaced when a different song appears, reset to an empty Song
        /// after the player stops, and submitted at either point. The Tags tab also uses it as the
        /// song to load.
        /// </summary>
        private Song scrobbleSong; //Song, der gescrobbelt werden soll

        /// <summary>
        /// Only addTagQueue fills this, after a successful submit, and it caps the queue at ten
        /// entries by dropping the oldest. The 10 passed here is just the initial capacity.
        /// </summary>
        private Queue<Song> lastSongs = new Queue<Song>(10); // Letzte 10 Songs, welche abgeschickt worden sind
        /// <summary>
        /// Its identity matters. Each tag request puts a new Tags object here, and
        /// scrobbler_tagsLoadedEvent only redraws when the loaded object is this one, so results of
        /// superseded requests are ignored.
        /// </summary>
        private Tags refTags; // Tags, welche derzeit im Tags Tab angezeigt werden

        public Configuration Config
        {
            get
            {
                return config;
            }

        }

        #endregion


        /// <summary>
        /// Form sizes indexed by tbctl_main.SelectedIndex and applied when the tab changes or when
        /// code jumps to the options tab. The order must follow the tab order set in
        /// InitializeComponent.
        /// </summary>
        private Size[] tabSizes = new Size[] {new Size(300,207+27) ,//size nowplaying
                                              new Size(300,280+27) ,//size Tags
                                              new Size(300,329+27),//size options
                                              new Size(300,329+27),
                                              };//size about
        #region Laden und Entladen


        
        public NapsterScrobblerForm()
        {
            // Starting with an empty song means the first timer tick treats whatever is playing as
            // new and has nothing earlier to submit.
            scrobbleSong = new Song(0, "", "", "");

            InitializeComponent();
            lbl_version.Text = "version: " + Application.ProductVersion;
           
            // Polls once per second. The timer stays off until a username exists, and
            // btn_Save_Click switches it on later.
            timer_Scrobble.Interval = 1000;
            timer_Scrobble.Enabled = false;
            
            //conffile laden/erstellen
            string confPath = Path.Combine(
                System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), Application.ProductName);
            confFile = Path.Combine(confPath, "scrobbler.conf");
            // Must run before resetOptions and before the Audioscrobbler is constructed, because
            // both read config.
            config = Configuration.Load(confFile);

            // An empty Logfile setting is replaced by logfile.log next to the config file and
            // saved at once, so the default persists. Both branches hand the path to Logger.
            if (config.Logfile == "")
            {
                config.Logfile = Path.Combine(confPath, "logfile.log");
                Logger.Logfile = config.Logfile;
                config.Save(confFile);
            }
            else
            {
                Logger.Logfile = config.Logfile;
            }

            // Copies config into the option controls. It also unchecks chk_changelogin, which
            // locks the login fields.
            resetOptions();

            scrobbler = new Audioscrobbler(config.Username, config.PassMD5);
            // Subscribed before connect is called, so any status change raised by connect reaches
            // lastFMstatus_Changed.
            scrobbler.lastFMStatusEvent += new LastFMStatusChangedEvent(lastFMstatus_Changed);
            // Without a username there is nothing to log in with. The form opens on the options
            // tab with the login fields unlocked, and the timer is left off.
            if (config.Username == "")
            {
                this.Size = tabSizes[2];
                tbctl_main.SelectedIndex = 2;
                chk_changelogin.Checked = true;
            }
            else
            {
                tbctl_main.SelectedIndex = 0;

                // Passes the configured login to the scrobbler again before connecting. The title
                // is set here only if connect left the scrobbler connected; otherwise
                // lastFMstatus_Changed updates it.
                initAudioscrobbler();
                scrobbler.connect();
                timer_Scrobble.Enabled = true;
                if (scrobbler.Connected)
                {
                    this.Text = "NapsterScrobbler-" + config.Username;
                }
            }
           
            // Results of BeginGetTags come back through this event and are matched against
            // refTags.
            scrobbler.tagsLoadedEvent += new TagsLoadedEvent(scrobbler_tagsLoadedEvent);

        }
        #endregion

        #region Initialisierung und Überprüfungsmethoden für Napsterinteraktion und Audioscrobbler
        /*
          NapsterIsRunning: Prüft ob Napster Running ist (eig. nicht notwendig)
        */

        private bool isNapsterRunning()
        {
            int mainHandle;
            // FindWindow returns 0 when no top-level window with this class and caption exists.
            // The result only chooses the wording of the error message in toolLbl_Status_Click.
            mainHandle = Win32.FindWindow("PPAppFrameClass", "Napster");
            if (mainHandle == 0)
            {
                return false;
            }
            return true;
        }

        /* 
         * prüft ob der Napster-Player mit allen Components vorhanden ist zum Auslesen
         * initialisiert gleichzeitig die Handles (siehe oben)
         */
        private bool checkNapsterControls()
        {
            // Walks a fixed chain of child windows from the Napster frame down to a panel, then
            // takes that panel's first seven Static children. Any missing control makes the result
            // false, but the handle fields are overwritten either way, so callers must check the
            // return value before reading text.
            bool isAvailable=true;
            int mainHandle = Win32.FindWindow("PPAppFrameClass", "Napster");
            if (mainHandle == 0)
            {
                isAvailable = false;
            }
            handle_MainApp = mainHandle;
            // Each FindWindowEx searches the direct children of the previous result for the given
            // class with an empty caption.
            mainHandle = Win32.FindWindowEx(mainHandle, 0, "CUISplitterWindow", "");
            mainHandle = Win32.FindWindowEx(mainHandle, 0, "#32770",  "");
            mainHandle = Win32.FindWindowEx(mainHandle, 0, "CUIHorSplitterWindow", "");
            mainHandle = Win32.FindWindowEx(mainHandle, 0, "#32770", "");
            int[] handles = new int[7];
            int helphandle = 0;
            for (int i = 0; i < handles.Length; i++)
            {
                // Passing the previous handle as the child-after argument makes each call return
                // the next Static sibling, so handles[i] holds the (i+1)-th Static control in
                // z-order. A single 0 makes isAvailable false.
                helphandle = Win32.FindWindowEx(mainHandle, helphandle, "Static", null);
                handles[i] = helphandle;
                if (helphandle == 0)
                {
                    isAvailable = false;
                }

            }
            // The code treats positions 0, 1, 3, 4 and 5 as elapsed time, length, artist, album
            // and title. Positions 2 and 6 are fetched only so that a missing control there also
            // fails the check.
            handle_playingTime = handles[0];
            handle_Length = handles[1];
           
            handle_Artist = handles[3];
            handle_Album = handles[4];
            handle_Song = handles[5];
                        
            if (!isAvailable)
            {
                return false;
            }
            return true;
        }

        /*
         *  Auslesen des Playings aus den Controls und Initialisierung eines entsprechenden 
         *  Song-Objektes
         */

        private Song readPlayingSong()
        {
            // Reads the five text controls and builds a Song. The handles must come from a
            // checkNapsterControls call that returned true.
            string playingTime = Win32.GetText(this.handle_playingTime);
            string songLength = Win32.GetText(this.handle_Length);
            string artist = Win32.GetText(this.handle_Artist);
            string title = Win32.GetText(this.handle_Song);
            string album = Win32.GetText(this.handle_Album);
            TimeSpan time;
            // The text is parsed as minutes and seconds by prepending "00:" as the hours. For
            // example, "3:25" becomes "00:3:25", which is 205 seconds. When parsing fails,
            // TryParse yields TimeSpan.Zero, so unreadable text counts as 0 seconds.
            TimeSpan.TryParse("00:"+playingTime, out time);
            TimeSpan length;
            TimeSpan.TryParse("00:"+songLength, out length);
            Song readSong = new Song((int)length.TotalSeconds, artist, title, album);
            readSong.Time = (int)time.TotalSeconds; //returns time in seconds.
            return readSong;
        }
        

        /* Mit dieser Methode kann der Status (Play,Stop,Pause,Error) im Forms eingestellt
         * werden.
         */
        private void setNapsterStatus(string p)
        {

            // Swaps the status icon only when the requested state differs from the Tag stored on
            // the current image, so the per-second calls do not reassign the image every tick. The
            // Tag is written onto the newly assigned image. An unknown state string leaves the
            // icon unchanged.
            switch (p)
            {
                case "error":
                    if ((string)(this.toolLbl_Status.Image.Tag) != "error")
                    {
                        this.toolLbl_Status.Image = Resources.error;
                        this.toolLbl_Status.Image.Tag = "error";
                    }
                    break;
                case "play":
                    if ((string)(this.toolLbl_Status.Image.Tag) != "play")
                    {
                        this.toolLbl_Status.Image = Resources.play;
                        this.toolLbl_Status.Image.Tag = "play";
                    }
                    break;
                case "stop":
                    if ((string)(this.toolLbl_Status.Image.Tag) != "stop")
                    {
                        this.toolLbl_Status.Image = Resources.stop;
                        this.toolLbl_Status.Image.Tag = "stop";
                    }
                    break;
                case "pause":
                    if ((string)(this.toolLbl_Status.Image.Tag) != "pause")
                    {
                        this.toolLbl_Status.Image = Resources.pause;
                        this.toolLbl_Status.Image.Tag = "pause";
                    }
                    break;
            }
        }

        /* initAudioscrobbler - Methode:
         * 
         *  Setzt die Logindaten aus der Konfiguration
         */

        private void initAudioscrobbler()
        {
            
            // Pushes the configured username and password hash into the existing scrobbler without
            // connecting; callers call connect afterwards.
            if (scrobbler != null)
            {
                scrobbler.changeLoginData(config.Username, config.PassMD5);
            }
        }
        /*
         * Handler für den LastFMStatusChangedEvent. Fängt Error-Handling ab und 
         * reinitialisiert UI bei falschen Login-Daten
         */
        private void lastFMstatus_Changed(object sender,LastFMStatusChangedEventArgs lastFMEvent)
        {
            // The event may be raised off the UI thread, so the call is repeated on the form's
            // thread through Invoke before any control is touched. Invoke blocks the raiser until
            // the handler finishes.
            if (this.InvokeRequired)
            {
                LastFMStatusChangedEvent del = lastFMstatus_Changed;
                this.Invoke(del, new object[] { sender, lastFMEvent });
            }
            else
            {
                if (lastFMEvent.Connected)
                {
                    this.Text = "NapsterScrobbler -"+config.Username;
                }
                else
                {
                    this.Text = "NapsterScrobbler - not connected";
                }
                // On BADAUTH the username is cleared in memory only, not saved. While it is empty,
                // returning to the Now playing tab prompts for login again, and the user must save
                // new credentials to reconnect.
                if (lastFMEvent.Response == "BADAUTH")
                {
                    MessageBox.Show("Your Logindata appears to be incorrect.\n Please reenter your username and password!","Bad login data",MessageBoxButtons.OK,MessageBoxIcon.Hand);
                    tbctl_main.SelectedIndex = 2;
                    this.Size = tabSizes[2];
                    config.Username = "";
                    txt_user.Text = "";
                    txt_pass.Text = "";
                    chk_changelogin.Checked = true;
                }
            }
        }

        /* Stopt napster wenn dies möglich ist (Win32)
         * 
         */

        private void automaticStopNapster()
        {
            // Asks the user first. On Yes it walks the same window chain as checkNapsterControls
            // and presses the button it finds by its exact caption "Stopp".
            DialogResult result = MessageBox.Show("Napster must be stopped to be recognized by the Scrobbler.\nWould you like to stop Napster now?", "Stop Napster", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result == DialogResult.Yes)
            {
                int napsterHandle=Win32.FindWindow("PPAppFrameClass", "Napster");
                napsterHandle = Win32.FindWindowEx(napsterHandle, 0, "CUISplitterWindow", "");
                napsterHandle = Win32.FindWindowEx(napsterHandle, 0, "#32770", "");
                napsterHandle = Win32.FindWindowEx(napsterHandle, 0, "CUIHorSplitterWindow", "");
                napsterHandle = Win32.FindWindowEx(napsterHandle, 0, "#32770", "");
                int playingButton = Win32.FindWindowEx(napsterHandle, 0, "Button", "Wiedergabe");
                int stoppingButton = Win32.FindWindowEx(napsterHandle, 0, "Button", "Stopp");
                Win32.PressButton(stoppingButton);
                MessageBox.Show("You can start playing songs again.", "Thanks", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            MessageBox.Show("Please stop Napster once to start scrobbling", "Stop Napster", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        #endregion --------------------------------------------------------

        #region Event-Handler für Timer/ButtonClicks etc

        /* 
         * Der Haupttimer. Hier wird bestimmt, ob ein Song auf napster läuft und ob ein Song abgeschickt gehört.
         */

        private void timer_Scrobble_Tick(object sender, EventArgs e)
        {
            #region Napster Running (Play/Pause/Stop)
            // Verifies the player controls, reads the current song, and compares it with
            // scrobbleSong to choose between stop, pause, play and song change. A song is
            // submitted only when it ends, either because the player stopped or because a
            // different song appeared.
            if (!checkNapsterControls())
            {
                setNapsterStatus("error");
            }
            else
            {


                Song currSong = readPlayingSong();
                // These are status texts the title control can show instead of a track. The whole
                // tick is skipped, so scrobbleSong and the status icon stay as they were.
                if (currSong.Title.Equals("Connecting to media...") || currSong.Title.Contains("Buffering") ||
                    currSong.Title.Equals("Connecting...") || currSong.Title.Equals("Locating media...") ||
                    currSong.Title.Equals("Opening media...") || currSong.Title.Equals("Verbindung mit Medium wird hergestellt...") ||
                    currSong.Title.Contains("Pufferung") || currSong.Title.Equals("Verbindung wird hergestellt..."))
                {
                    return; // An dieser Stelle werden Songs einfach ignoriert, welche z.B. über die Seite abgespielt werden
                }

                // An empty read (per Song.isEmpty) means no track is shown. A pending valid song
                // is submitted once and scrobbleSong is reset, and the method returns without the
                // stop icon. The next tick then finds an empty scrobbleSong and sets the icon.
                if (currSong.isEmpty)
                {
                    #region Napster nicht am spielen oder Pause (stop)
                    if (config.MSNNowPlaying)
                    {
                        clearMSN();
                    }
                    if (scrobbleSong.PlayTime != 0 && !scrobbleSong.Artist.Equals("") && !scrobbleSong.Title.Equals(""))
                    {
                        String result = submitSong(scrobbleSong);
                        scrobbleSong = new Song(0, "", "", "");
                        if (result == "ok")
                        {
                            toolLbl_Scrobbler.Text = "previous song scrobbled";
                            toolLbl_Scrobbler.ToolTipText = "";
                        }
                        else
                        {
                            toolLbl_Scrobbler.Text = "previous song has not been sent";
                            toolLbl_Scrobbler.ToolTipText = result;
                        }
                        return;
                    }
                    setNapsterStatus("stop");
                    return;
                    #endregion
                }
                else// Napster still playing....
                {
                    #region Napster spielt gerade einen Song.
                    // The read is the tracked song (per Song.Equals). If the elapsed time moved
                    // since the last tick, the song is playing; if it did not move within a whole
                    // second, the song is paused.
                    if (currSong.Equals(scrobbleSong))
                    {
                        if (currSong.Time != scrobbleSong.Time)
                        {
                            // tick is only called while the elapsed time moves, so time spent
                            // paused adds no tick calls.
                            scrobbleSong.tick();
                            setNapsterStatus("play");

                            scrobbleSong.Time = currSong.Time;
                        }
                        else
                        {
                            setNapsterStatus("pause");
                        }
                    }
                    else
                    {

                        // New song: the now-playing notice and the MSN update go out first, then
                        // the previous song is submitted, then tracking switches over. currSong
                        // itself becomes scrobbleSong and keeps the elapsed time it was read with.
                        scrobbler.nowPlaying(currSong);

                        if (config.MSNNowPlaying)
                        {
                            sendSongToMSN(currSong);
                        }
                        //Last Song Scrobbling
                        if (scrobbleSong.Artist != "" && scrobbleSong.Title != "" && scrobbleSong.PlayTime != 0)
                        {
                            String result = submitSong(scrobbleSong);
                            if (result == "ok")
                            {
                                toolLbl_Scrobbler.Text = "previous song scrobbled";
                                toolLbl_Scrobbler.ToolTipText = "";
                            }
                            else
                            {
                                toolLbl_Scrobbler.Text = "previous song has not been sent";
                                toolLbl_Scrobbler.ToolTipText = result;
                            }
                        }

                        scrobbleSong = currSong;
                    }
                    
                    #endregion
                    TimeSpan elapsed = new TimeSpan(0, 0, currSong.Time);
                    TimeSpan total = new TimeSpan(0, 0, currSong.PlayTime);
                    // For example, 65 s elapsed of 205 s shows "1:05/3:25". The m specifier is the
                    // minutes component only.
                    String time = String.Format("{0:m\\:ss}/{1:m\\:ss}", elapsed, total);
                    lbl_time.Text = time;

                    lbl_Artist.Text = currSong.Artist;
                    lbl_title.Text = currSong.Title;
                    lbl_Album.Text = currSong.Album;
                    
                }

                // The bar shows Counter against CountsNeeded. A ToolStripProgressBar throws when
                // Value exceeds Maximum, so once Counter passes CountsNeeded the bar is pinned
                // full. For example, CountsNeeded 120 with Counter 130 shows 120 of 120. Songs
                // without a positive CountsNeeded show an empty bar.
                if (scrobbleSong.CountsNeeded > 0)
                {

                    toolStrip_ProgressBarScrobbling.Maximum = scrobbleSong.CountsNeeded;
                    if (scrobbleSong.Counter > scrobbleSong.CountsNeeded)
                    {
                        toolStrip_ProgressBarScrobbling.Value = toolStrip_ProgressBarScrobbling.Maximum;
                        toolStrip_ProgressBarScrobbling.ToolTipText = "this song will be sent soon";
                    }
                    else
                    {
                        toolStrip_ProgressBarScrobbling.Value = scrobbleSong.Counter;
                        toolStrip_ProgressBarScrobbling.ToolTipText = "Scrobblemeter";
                    }
                }
                else
                {
                    toolStrip_ProgressBarScrobbling.Value = 0;
                }

                string tooltiptext = currSong.Artist + "-" + currSong.Title;
                // In .NET Framework, NotifyIcon.Text throws above 63 characters, so a longer
                // "Artist-Title" string is cut to its first 63 characters. For example, a
                // 70-character string keeps 63.
                if (tooltiptext.Length >= 64)
                {
                    tooltiptext = tooltiptext.Remove(63);
                }
                tray_scrobbler.Text = tooltiptext;


            }
            #endregion
        }

        /* Methode, welche die Alle Checks für das Scrobbeln durchgeht und gegebenenfalls den song
         *  abschickt
         *  
         *  @param song , der Song welcher an den Audioscrobbler gesendet werden soll, wenn 
         *  alle Prüfungen erfolgreich sind
         */

        private String submitSong(Song song)
        {
            // Returns "ok" or a reason string, which the timer shows as a tooltip. Invalid songs
            // are rejected before the Scrobbled flag is read or changed.
            if (song.Title == "" || song.Artist == "" || song.PlayTime == 0)
            {
                return "no valid song";
            }
            if (song.Scrobbled)
            {
                return "song already submitted";
            }
            // A song qualifies if it is longer than 30 seconds and Counter has reached
            // CountsNeeded, or if Counter has reached 240 whatever its length. For example,
            // PlayTime 25 with Counter 100 fails both tests.
            if ((song.PlayTime > 30 && song.Counter >= song.CountsNeeded) || 
                 song.Counter >= 240)
            {
                // Scrobbled is set before submit, so the same Song object is never handed over
                // twice. An accepted song also joins the Tags tab history.
                song.Scrobbled = true;
                scrobbler.submit(song);
                addTagQueue(song);
                return "ok";
            }
            else
            {
                // A song that fails the time test is flagged as well, so a later call for the same
                // object returns "song already submitted" instead of checking again.
                song.Scrobbled = true;
                return "not enough hearing time";
            }
        }
        
        /* Event-Handler für den Save-Button im Optionen Tab:
         *  speichert Einstellungen in entsprechender Configuration.conf,
         *  setzt Autostart
         *  reinitialisiert Connection zum last.fm
         */
        private void btn_Save_Click(object sender, EventArgs e)
        {
            // The password text is hashed up front, even when it is empty or login editing is off.
            // The hash is only stored when chk_changelogin is checked.
            String passmd5 = Audioscrobbler.md5(txt_pass.Text);
            
            String user = txt_user.Text;
            String logfile = txt_Logfile.Text;
            bool autostart = chkBox_Autostart.Checked;
            bool auto_MSNNotification = this.chkBox_MSNNotification.Checked;
            bool startminimized = chkbox_StartMinimized.Checked;
            if (chk_changelogin.Checked)
            {

                // With login editing on, both fields are required. If one is missing, the fields
                // are restored and the method returns before any other setting is applied or
                // saved.
                if (txt_user.Text == "" || txt_pass.Text == "")
                {
                    MessageBox.Show("Please set username and password!", "Invalid last.fm-Login", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    user = config.Username;
                    passmd5 = config.PassMD5;
                    txt_user.Text = user;
                    txt_pass.Text = "";
                    txt_user.Focus();
                    chk_changelogin.Checked = true;
                    return;
                }

                // && binds tighter than ||, so this reads: the username changed, or the hash
                // differs and a password was typed. Only then are the credentials stored and the
                // scrobbler reconnected.
                if (user != config.Username || passmd5 != config.PassMD5 && txt_pass.Text != "")
                {
                    config.Username = user;
                    config.PassMD5 = passmd5;
                    initAudioscrobbler();
                    scrobbler.connect();
                }
            }
            if (config.Logfile != logfile)
            {
                config.Logfile = logfile;
                Logger.Logfile = logfile;
            }
            // Autostart is recorded in config only when the registry change succeeded, so config
            // keeps matching the Run key.
            if (config.Autostart != autostart)
            {
                if (setAutostart(autostart))
                {
                    config.Autostart = autostart;
                }
                else
                {
                    MessageBox.Show("Cannot change Autostart-Status!\nYou probably don't have enough rights to modify the registry.",
                         "Problem changing autostart", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
            }
            if (config.StartMinimized != startminimized)
            {
                config.StartMinimized = startminimized;
            }
            if (config.MSNNowPlaying != auto_MSNNotification)
            {
                config.MSNNowPlaying = auto_MSNNotification;
                // Turning MSN updates off also clears the song last sent there, because the timer
                // will no longer overwrite it.
                if (!auto_MSNNotification)
                {
                    clearMSN();
                }
            }
            
            // All settings are saved together. Unchecking chk_changelogin locks the login fields
            // through its handler, and selecting tab 0 resizes the form and prompts if no username
            // is set. Starting the timer here is what begins polling after a first-run login.
            config.Save(confFile);
            chk_changelogin.Checked = false;
            tbctl_main.SelectedIndex = 0;
            timer_Scrobble.Enabled = true;

        }

        /* Autostart-Methode, setzt Programm in die Registry, sodass sie beim Hochfahren des Rechners startet
         * 
         * @param autostartscrobbler: Ob der NapsterScrobbler in den Autostart gesetzt werden soll
         * 
         * 
         */
        private bool setAutostart(bool autostartScrobbler)
        {
            // Writes or removes a value named NapsterScrobbler, holding the executable path, under
            // the current user's Run key. The value is only written when absent and only deleted
            // when present, so an existing entry with another path is left as it is. Any exception
            // makes the result false, including one caused by OpenSubKey returning null.
            String val = Application.ExecutablePath;
            String key = "NapsterScrobbler";
            RegistryKey registrySoftware = Registry.CurrentUser;
            try
            {
                RegistryKey autostart = registrySoftware.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", true);
                if (autostart.GetValue(key) != null)//existiert der Key?
                {
                    if (!autostartScrobbler)//in der Registry aber nicht im Programm als autostart eingestellt?
                    {
                        autostart.DeleteValue(key);// -> löschen
                    }
                }
                else
                { // Exisitiert nicht im autostart (von Registry)
                    if (autostartScrobbler)
                    {
                        autostart.SetValue(key, val);//setzen falls Programm in Autostart
                    }
                }
                autostart.Close();
                return true;
            }
            catch
            {
                Logger.writeToLog("Unable to modify registry!");
                registrySoftware.Close();
                return false;
            }
        }

        /* Optionen Menu ausgewählt
         * 
         */
        private void mnuItem_Options_Click(object sender, EventArgs e)
        {
            tbctl_main.SelectedIndex = 2; // Optionen Seite
        }



        private void txt_pass_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter in the password box only moves the focus to Save; it does not save.
            if (e.KeyChar == '\r')
            {
                btn_save.Focus();
            }
        }

        /*
         * Öffnet einen Ordner-Browser für das Logfile
         */

        private void btn_OptionLogFileChooser_Click(object sender, EventArgs e)
        {
            // The chosen folder is combined with a fixed file name. If the dialog is cancelled,
            // the text box keeps its value.
            if (fldBrw_logfile.ShowDialog() != DialogResult.OK) return;
            String selectedfolder = fldBrw_logfile.SelectedPath;
            String logfile = Path.Combine(selectedfolder, "logfile.log");
            txt_Logfile.Text = logfile;
        }

        /* resetOptions()
         * 
         * Setzt die derzeitigen Einstellungen (Configuration-Object) wieder in die Optionen
         */
        private void resetOptions()
        {
            // Discards unsaved edits by reloading every option control from config. Only a hash of
            // the password is stored, so the box is emptied rather than refilled.
            this.txt_user.Text =  config.Username;
            this.txt_Logfile.Text= config.Logfile;
            this.txt_pass.Text = "";
            this.txt_pass.Enabled = false;
            this.lbl_enterpassword.Text = "";
            this.chkBox_Autostart.Checked = config.Autostart;
            this.chkbox_StartMinimized.Checked = config.StartMinimized;
            this.chkBox_MSNNotification.Checked = config.MSNNowPlaying;
            // If the box was checked, unchecking it raises chk_changelogin_CheckedChanged, which
            // disables the username box too.
            this.chk_changelogin.Checked = false;
           
        }

        private void tlstripmenuitem_Option_Click(object sender, EventArgs e)
        {
            // Show is needed because minimizing hides the form in NapsterScrobblerForm_Resize.
            this.Show();
            this.WindowState = FormWindowState.Normal;
            this.tbctl_main.SelectedIndex = 2;
        }

        private void mnuItem_Exit_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        /* Gleich wie "resetOptions()"-Methode
         * 
         */
        private void btn_Reset_Click(object sender, EventArgs e)
        {
            resetOptions();
        }

        /* Versucht das Model passend der Tabsize anzupassen,
         * wird hauptsächlich für Neuverbindung mit last.fm gebraucht
         * 
         */
        private void tbctl_main_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The Now playing tab needs a login, so without a username the user is sent back to
            // options. Reassigning SelectedIndex raises this handler again with index 2, which
            // applies the options size.
            if (((TabControl)sender).SelectedIndex == 0) // Tab Nowplaying
            {
                this.Size = tabSizes[0];
                if (config.Username == "")
                {
                    MessageBox.Show("Please enter username and password", "Invalid Last.fm Login", MessageBoxButtons.OK, MessageBoxIcon.Hand,
                                     MessageBoxDefaultButton.Button1);
                    tbctl_main.SelectedIndex = 2;
                    chk_changelogin.Checked = true;
                }

            }
            if (((TabControl)sender).SelectedIndex == 1) // Tab Tags
            {
                // Opening the Tags tab starts a fresh request for the tracked song. Its new Tags
                // object becomes refTags, so only its result is shown. Unlike the reload and
                // combo-box paths, this path does not disable the Send button.
                this.refTags = new Tags(this.scrobbleSong);

                this.scrobbler.BeginGetTags(scrobbleSong, ref refTags);
                this.Size = tabSizes[1];
            }
            if (((TabControl)sender).SelectedIndex == 2)
            {
                this.Size = tabSizes[2];
            }
            if (((TabControl)sender).SelectedIndex == 3)
            {
                this.Size = tabSizes[3];
                
            }
        }

        /* Aktiviert/Deaktiviert die Eingabefelder für Username und Passwort,
         * Passwort muss nur eingegeben werden, wenn es überhaupt geändert wird!
         */

        private void chk_changelogin_CheckedChanged(object sender, EventArgs e)
        {
            // Both login boxes follow the check box. resetOptions leaves the password box empty,
            // so saving with login editing on always needs the password typed again.
            if (chk_changelogin.Checked)
            {
                txt_user.Enabled = true;
                txt_pass.Enabled = true;
            }
            if (!chk_changelogin.Checked)
            {
                txt_user.Enabled = false;
                txt_pass.Enabled = false;
            }
           
        }
        /*
         * Versteckt das Fenster beim Minimieren
         */

        private void NapsterScrobblerForm_Resize(object sender, EventArgs e)
        {
            // Minimizing hides the form, leaving only the tray icon. The tray's double-click and
            // its Show and Options items bring the form back.
            if (this.WindowState == FormWindowState.Minimized)
            {
                this.Hide();
            }
        }

        /*
         * Holt den Scrobbler aus dem Task-tray
         */
        private void tray_scrobbler_DoubleClick(object sender, EventArgs e)
        {
            this.Show();
            this.WindowState = FormWindowState.Normal;
        }

        /* Zeigt bei einem Fehler im StatusStrip Infos an
         */
        private void toolLbl_Status_Click(object sender, EventArgs e)
        {
            ToolStripStatusLabel status = (ToolStripStatusLabel)sender;
            // Only the error icon gives help. The message separates a missing Napster window from
            // a window whose child controls checkNapsterControls did not find.
            if ((string)(status.Image.Tag) == "error")
            {
                if (isNapsterRunning())
                {
                    MessageBox.Show("Napster is running but not all required components were found.", "Not all components found",
                         MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    MessageBox.Show("Please start Napster to start scrobbling", "Start Napster",
                       MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        private void tlstripmenuitem_show_Click(object sender, EventArgs e)
        {
            this.Show();
            this.WindowState = FormWindowState.Normal;
        }

        private void NapsterScrobblerForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Disposing the tray icon removes it from the notification area when the form closes.
            if (scrobbler != null)
            {
                scrobbler.Dispose();
            }
            tray_scrobbler.Dispose();
        }
        #endregion

        #region MSN

        /// <summary>
        /// A sequential layout of three 32-bit fields matches the WM_COPYDATA structure only in a
        /// 32-bit process, where the pointer-sized fields take 4 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct COPYDATASTRUCT
        {
            public int dwData;
            public int cbData;
            public int lpData;
        }
        // Handles that VarPtr pinned for the messages being sent; freed once they are sent.
        private List<GCHandle> pinned = new List<GCHandle>();
        /*
         * Hilfsmethode für MSN-Pointer 
         */
        public int VarPtr(object e)
        {
            // Returns a 32-bit address. The pointer fields of the struct are int, so this assumes
            // a 32-bit process. The object stays pinned until the messages are sent.
            GCHandle GC = GCHandle.Alloc(e, GCHandleType.Pinned);
            int Ptr = GC.AddrOfPinnedObject().ToInt32();
            // Every call adds one handle. sendSongToMSN and clearMSN free the whole list after
            // their send loop.
            pinned.Add(GC);
            return Ptr;
        }
        /*
         * Verantwortlich für die Übertragung an MSN
         */
        public void sendSongToMSN(Song song)
        {
            bool isNowPlaying;
            // A song without a title, artist or length is still sent, but with the playing flag
            // set to "0".
            if (song.Title == "" || song.Artist == "" || song.PlayTime == 0)
            {
                isNowPlaying = false;
            }
            else
            {
                isNowPlaying = true;
            }
            int HWND = 0;
            COPYDATASTRUCT CDS;
            String Message;

            // In these literals "\\0" is a backslash followed by the digit 0. Only the final "\0"
            // is a real NUL character, and cbData counts it.
            Message = "\\0Music\\0" + ((isNowPlaying) ? "1" : "0") + "\\0{0} - {1}\\0"+
                                   song.Title + "\\0" + song.Artist + "\\0" +
                                    song.Album + "\\0\\0\0";

            // The receiver identifies the message by this dwData value.
            CDS.dwData = 1351;
            CDS.lpData = VarPtr(Message);
            // cbData is in bytes. .NET strings are UTF-16 at two bytes per char, so a 40-char
            // message gives 80. Pinning a string yields the address of its first character.
            CDS.cbData = Message.Length * 2;
            do
            {
                // With parent 0, FindWindowEx walks top-level windows of this class, each call
                // continuing after the previous handle, until it returns 0. VarPtr(CDS) boxes the
                // struct, so each pass pins a new copy. Freeing after the loop works because
                // SendMessage waits until the receiver has handled the message.
                HWND = Win32.FindWindowEx(0, HWND, "MsnMsgrUIManager", null);
                Win32.SendMessage(HWND, Win32.WM_COPYDATA, 0, VarPtr(CDS));
            } while (HWND != 0);
            pinned.ForEach(p => p.Free());
            pinned.Clear();
            
        }

        /* Löscht den Song aus dem MSN Messenger
         */
        public void clearMSN()
        {
            int HWND = 0;
            COPYDATASTRUCT CDS;
            String Message;

            // Uses the same send path as sendSongToMSN, with the playing flag 0 and empty title,
            // artist and album fields.
            Message = "\\0Music\\00\\0{0} - {1}\\0\\0\\0\\0\\0\0";
            CDS.dwData = 1351;
            CDS.lpData = VarPtr(Message);
            CDS.cbData = Message.Length * 2;
            do
            {
                HWND = Win32.FindWindowEx(0, HWND, "MsnMsgrUIManager", null);
                Win32.SendMessage(HWND, Win32.WM_COPYDATA, 0, VarPtr(CDS));
            } while (HWND != 0);
            pinned.ForEach(p => p.Free());
            pinned.Clear();
        }
        #endregion;


        private void refreshTagsPage(Tags tags)
        {
            // Fills the three editors from a loaded Tags object. Each editor gets the user's tags
            // for its item, the top tags for that item, and all of the user's tags. Editors are
            // disabled when the reference song is empty but are still filled.
            if (tags.ReferenceSong.isEmpty)
            {
                tagEditor_Album.Enabled = false;
                tagEditor_Artist.Enabled = false;
                tagEditor_Track.Enabled = false;
            }
            else
            {
                this.tagEditor_Album.Enabled = true;
                this.tagEditor_Artist.Enabled = true;
                this.tagEditor_Track.Enabled = true;
            }
            this.tagEditor_Artist.setTags(tags.UserTagsArtist,tags.TopTagsArtist,tags.UserTagsAll);
            this.tagEditor_Album.setTags(tags.UserTagsAlbum, tags.TopTagsAlbum,tags.UserTagsAll);
            this.tagEditor_Track.setTags(tags.UserTagsTrack, tags.TopTagsTrack, tags.UserTagsAll);
            this.lbl_ArtistTag.Text = tags.ReferenceSong.Artist;
            this.lbl_AlbumTag.Text = tags.ReferenceSong.Album;
            this.lbl_TrackTag.Text = tags.ReferenceSong.Title;
        }

        private void btn_SendTags_Click(object sender, EventArgs e)
        {
            // Sends the editors' current tags for the song refTags was loaded for, which may not
            // be the one playing now. &= evaluates every send, so all three run even after a
            // failure; the status only reports whether any failed.
            Song refSong=refTags.ReferenceSong;
            String[] artistTags = tagEditor_Artist.getTags();
            String[] albumTags = tagEditor_Album.getTags();
            String[] trackTags = tagEditor_Track.getTags();
            bool send=true;
            send &= scrobbler.sendTagsArtist(refSong.Artist, artistTags);
            send &= scrobbler.sendTagsAlbum(refSong.Artist,refSong.Album, albumTags);
            send &= scrobbler.sendTagsTrack(refSong.Artist, refSong.Title, trackTags);
            if (send)
            {
                toolLbl_Scrobbler.Text = "Tags send";
            }
            else
            {
                toolLbl_Scrobbler.Text = "Some tags were not send";
            }
        
        }
        
        private void btn_ReloadTags_Click(object sender, EventArgs e)
        {
            Song refSong = refTags.ReferenceSong;
            // A new Tags object replaces refTags, so an earlier request that is still running is
            // ignored when it completes. Send stays disabled until scrobbler_tagsLoadedEvent sees
            // this request finish.
            refTags = new Tags(refSong);

            this.scrobbler.BeginGetTags(refSong, ref refTags);
            this.btn_SendTags.Text = "Loading ...";
            this.btn_SendTags.Enabled = false;
        
        }

        private void cmbBox_SongToTag_Enter(object sender, EventArgs e)
        {
            // The list is rebuilt each time the box gets focus, so it reflects the current
            // scrobbleSong and history. The header strings are items as well. Queue order lists
            // the oldest submitted song first.
            cmbBox_SongToTag.Items.Clear();
            if (!scrobbleSong.isEmpty)
            {
                cmbBox_SongToTag.Items.Add("----- Now playing -----");
                cmbBox_SongToTag.Items.Add(scrobbleSong);
            }
            cmbBox_SongToTag.Items.Add("----- Previously submitted -----");

            foreach (Song song in lastSongs)
            {
                cmbBox_SongToTag.Items.Add(song);
            }
        }

        private void addTagQueue(Song s)
        {
            // Keeps at most ten entries. At ten, the oldest is dropped before the new song is
            // added.
            if (lastSongs.Count < 10)
            {
                this.lastSongs.Enqueue(s);
            }
            else
            {
                lastSongs.Dequeue();
                lastSongs.Enqueue(s);
            }
        }

        private void cmbBox_SongToTag_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Selecting a header string makes this cast throw InvalidCastException. The empty
                // catch ignores it, leaving refTags and the Send button unchanged.
                Song refSong = (Song) cmbBox_SongToTag.SelectedItem;
                this.refTags = new Tags(refSong);

                this.scrobbler.BeginGetTags(refSong, ref refTags);
                this.btn_SendTags.Text = "Loading ...";
                this.btn_SendTags.Enabled = false;
            }
            catch
            {
            }
        }

        private void scrobbler_tagsLoadedEvent(object sender, TagsLoadedEventArgs args)
        {
            // The scrobbler may raise this event off the UI thread, so the handler is invoked
            // again on the form's thread first.
            if (this.InvokeRequired)
            {
                TagsLoadedEvent del = scrobbler_tagsLoadedEvent;
                this.Invoke(del, new object[] { sender, args });
            }
            else
            {
                // Only the latest request is drawn: every request assigns a new Tags object to
                // refTags, so older completions no longer match. Re-enabling Send ends the
                // "Loading ..." state set by the reload and combo-box paths.
                if (this.refTags == args.Tags)
                {
                    refreshTagsPage(refTags);
                    this.btn_SendTags.Text = "Send Tags";
                    this.btn_SendTags.Enabled = true;
                }
            }
        }


    }
}
