using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;
using static NapsterScrobbler.Tests.Harness;

namespace NapsterScrobbler.Tests
{
    /// <summary>One test for each job of the program, done as a user would on the form's controls.</summary>
    public class JobTests
    {
        /// <summary>Runs the program's Main on this thread; each step runs from its message loop.</summary>
        private static List<string> RunProgram(params Action<NapsterScrobblerForm, List<string>>[] steps)
        {
            // Filled by the steps and returned only after Main's message loop has ended.
            List<string> seen = new List<string>();
            int step = 0;
            // A WinForms timer, so its ticks run on this thread from inside Main's loop, 500 ms
            // apart, which gives the window manager time to act between steps.
            System.Windows.Forms.Timer user = new System.Windows.Forms.Timer();
            user.Interval = 500;
            user.Tick += delegate
            {
                // The step gets the single open program form, or null when none is shown;
                // SingleOrDefault throws if two are open.
                steps[step++](Application.OpenForms.OfType<NapsterScrobblerForm>().SingleOrDefault(), seen);
                // After the last step the timer stops, so that step must end the message loop
                // itself (Exit or ExitThread), or Main never returns.
                if (step == steps.Length)
                {
                    user.Stop();
                }
            };
            // Started before Main, because Main blocks in its message loop until the program
            // exits.
            user.Start();
            // Main is looked up by name with NonPublic and Static flags, as the starter class is
            // reached only by reflection from here.
            typeof(NapsterScrobblerForm).Assembly.GetType("NapsterScrobbler.NapsterScrobblerStarter")
                .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            return seen;
        }

        /// <summary>
        /// Mirrors Xlib's XWindowAttributes so that XGetWindowAttributes can write into it; field
        /// order and sizes must match the C struct exactly.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct XWindowAttributes
        {
            public int x, y, width, height, border_width, depth;
            /// <summary>
            /// Pointers and XIDs are IntPtr so they take 8 bytes on 64-bit Linux, like the C types.
            /// </summary>
            public IntPtr visual, root;
            public int c_class, bit_gravity, win_gravity, backing_store;
            /// <summary>
            /// C unsigned long fields, also pointer-sized on 64-bit Linux, hence IntPtr rather than
            /// int.
            /// </summary>
            public IntPtr backing_planes, backing_pixel;
            public int save_under;
            public IntPtr colormap;
            /// <summary>
            /// map_state is compared with 2 below, which is Xlib's IsViewable.
            /// </summary>
            public int map_installed, map_state;
            public IntPtr all_event_masks, your_event_mask, do_not_propagate_mask;
            public int override_redirect;
            public IntPtr screen;
        }

        [DllImport("libX11.so.6")]
        private static extern IntPtr XOpenDisplay(string name);

        [DllImport("libX11.so.6")]
        private static extern int XIconifyWindow(IntPtr display, IntPtr window, int screen);

        [DllImport("libX11.so.6")]
        private static extern int XGetWindowAttributes(IntPtr display, IntPtr window, out XWindowAttributes attributes);

        [DllImport("libX11.so.6")]
        private static extern int XFlush(IntPtr display);

        /// <summary>
        /// Opened once for all tests; a null name makes Xlib use the DISPLAY environment variable.
        /// </summary>
        private static readonly IntPtr display = XOpenDisplay(null);

        /// <summary>The form's top-level X window, the one that the window manager handles.</summary>
        private static IntPtr XWindow(Form form)
        {
            // Reaches Mono's internal Hwnd type by reflection: ObjectFromHandle maps the form's
            // handle to its Hwnd object, whose WholeWindow property holds the X window that is
            // returned.
            Type hwnd = typeof(Form).Assembly.GetType("System.Windows.Forms.Hwnd");
            return (IntPtr)hwnd.GetProperty("WholeWindow").GetValue(hwnd.GetMethod("ObjectFromHandle").Invoke(null, new object[] { form.Handle }));
        }

        /// <summary>Asks the window manager to minimize the form, as its title bar's button does.</summary>
        private static void Minimize(Form form)
        {
            // Screen 0 is passed as the form's screen.
            XIconifyWindow(display, XWindow(form), 0);
            // Xlib buffers requests, so the flush sends the iconify request now instead of at some
            // later call.
            XFlush(display);
        }

        /// <summary>Whether the form's X window is on screen: mapped, and IsViewable.</summary>
        private static bool Mapped(Form form)
        {
            XWindowAttributes attributes;
            // The return value is not checked; if the call fails, map_state is not 2 and the form
            // counts as not mapped.
            XGetWindowAttributes(display, XWindow(form), out attributes);
            return attributes.map_state == 2;
        }

        private static ToolStripItem TrayItem(NapsterScrobblerForm form, string text)
        {
            return Get<NotifyIcon>(form, "tray_scrobbler").ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == text);
        }

        [Fact]
        public void StartOpensTheWindowThatMinimizesToTheTrayAndExitEndsIt()
        {
            using (Harness h = new Harness())
            {
                // Five steps: check the first window, minimize it, restore it by double-clicking
                // the tray icon, minimize it again, restore it from the tray menu's Show, then
                // leave through the tray menu's Exit.
                List<string> seen = RunProgram(
                    (form, s) =>
                    {
                        s.Add(Mapped(form) + " " + Get<TabControl>(form, "tbctl_main").SelectedTab.Text);
                        Minimize(form);
                    },
                    (form, s) =>
                    {
                        s.Add("minimized " + Mapped(form));
                        Call(Get<NotifyIcon>(form, "tray_scrobbler"), "OnDoubleClick", EventArgs.Empty);
                    },
                    (form, s) =>
                    {
                        s.Add("double click " + Mapped(form));
                        Minimize(form);
                    },
                    (form, s) =>
                    {
                        s.Add("minimized " + Mapped(form));
                        TrayItem(form, "Show").PerformClick();
                    },
                    (form, s) =>
                    {
                        s.Add("show " + Mapped(form));
                        TrayItem(form, "Exit").PerformClick();
                    });
                // With no saved conf the first window opens on the Options tab; each minimize
                // leaves the window unmapped and each restore maps it again.
                Assert.Equal(new[] { "True Options", "minimized False", "double click True", "minimized False", "show True" }, seen);
                // The song cache must be on disk once the program has exited.
                Assert.True(File.Exists(Path.Combine(h.ConfigDir, "cachedSongs.xml")));

                // The conf written by the first run is reused with StartMinimized set, to check
                // the second start.
                Configuration config = Configuration.Load(Path.Combine(h.ConfigDir, "scrobbler.conf"));
                config.StartMinimized = true;
                config.Save(Path.Combine(h.ConfigDir, "scrobbler.conf"));
                seen = RunProgram((form, s) =>
                {
                    // No form in Application.OpenForms means the started-minimized program showed
                    // no window, so form is null here.
                    s.Add("start minimized shows " + (form != null));
                    // With no window to close, the loop is ended directly, otherwise Main would
                    // never return.
                    Application.ExitThread();
                });
                Assert.Equal(new[] { "start minimized shows False" }, seen);
            }
        }

        [Fact]
        public void LoginWritesTheConfWithTheMd5AndRefusesMissingOrWrongData()
        {
            using (Harness h = new Harness())
            {
                NapsterScrobblerForm form = h.Start();
                TabControl tabs = Get<TabControl>(form, "tbctl_main");
                TextBox user = Get<TextBox>(form, "txt_user");
                TextBox pass = Get<TextBox>(form, "txt_pass");
                Button save = Get<Button>(form, "btn_save");
                // A fresh start with no conf opens the Options tab (index 2) with the login change
                // box checked.
                Assert.Equal(2, tabs.SelectedIndex);
                Assert.True(Get<CheckBox>(form, "chk_changelogin").Checked);

                // Each dialog is answered by a timer set up before the action, because the modal
                // dialog blocks that action until it is closed; the timer ticks run inside the
                // dialog's own loop.
                Func<bool> refused = h.AnswerDialog("Invalid Last.fm Login");
                tabs.SelectedIndex = 0;
                Assert.True(WaitFor(refused));
                // Leaving Options without a login is refused and the tab goes back to Options.
                Assert.Equal(2, tabs.SelectedIndex);

                user.Text = User;
                // The captions differ from one another only in case and punctuation, and
                // AnswerDialog matches them exactly.
                Func<bool> warned = h.AnswerDialog("Invalid last.fm-Login");
                // A user name with no password gives this warning without a handshake.
                save.PerformClick();
                Assert.True(WaitFor(warned));
                Assert.Equal(2, tabs.SelectedIndex);

                user.Text = User;
                pass.Text = "wrong";
                Func<bool> badLogin = h.AnswerDialog("Bad login data");
                save.PerformClick();
                Assert.True(WaitFor(badLogin));
                Assert.Equal("", user.Text);
                Assert.Equal("", form.Config.Username);
                Assert.Contains("handshake " + User + " -> BADAUTH", h.LastfmLog);

                user.Text = User;
                pass.Text = Password;
                save.PerformClick();
                Assert.True(WaitFor(() => form.Text.Contains(User)));
                string conf = File.ReadAllText(Path.Combine(h.ConfigDir, "scrobbler.conf"));
                // The conf keeps only the MD5 of the password, and the plain password must appear
                // in no element.
                Assert.Contains("<PassMD5>" + Audioscrobbler.md5(Password) + "</PassMD5>", conf);
                Assert.DoesNotContain(">" + Password + "<", conf);
            }
        }

        [Fact]
        public void OptionsSaveLogFileAutostartAndSettingsAndResetRestoresThem()
        {
            using (Harness h = new Harness())
            {
                NapsterScrobblerForm form = h.StartLoggedIn();
                // Opened anew for each look, as under Mono a key that the program closes leaves
                // the other open handles of it empty.
                Func<RegistryKey> run = () => Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", true);
                // The second argument false means no throw when the value is absent, so the test
                // starts without an autostart entry whatever an earlier run left.
                run().DeleteValue("NapsterScrobbler", false);
                Get<TabControl>(form, "tbctl_main").SelectedIndex = 2;
                TextBox logfile = Get<TextBox>(form, "txt_Logfile");
                CheckBox autostart = Get<CheckBox>(form, "chkBox_Autostart");
                // The dialog opens on this path and the answerer's OK accepts it; the program then
                // adds logfile.log to the chosen folder.
                Get<FolderBrowserDialog>(form, "fldBrw_logfile").SelectedPath = h.Dir;
                Func<bool> chosen = h.AnswerDialog("Browse For Folder");
                Get<Button>(form, "btn_OptionLogFileChooser").PerformClick();
                // No WaitFor is needed: the folder dialog is modal, so it has been answered by the
                // time PerformClick returns.
                Assert.True(chosen());
                Assert.Equal(Path.Combine(h.Dir, "logfile.log"), logfile.Text);

                autostart.Checked = true;
                Get<CheckBox>(form, "chkbox_StartMinimized").Checked = true;
                Get<TabControl>(form, "tbctl_main").SelectedIndex = 2;
                Get<CheckBox>(form, "chkBox_MSNNotification").Checked = true;
                Get<Button>(form, "btn_save").PerformClick();
                string conf = File.ReadAllText(Path.Combine(h.ConfigDir, "scrobbler.conf"));
                Assert.Contains("<Logfile>" + Path.Combine(h.Dir, "logfile.log") + "</Logfile>", conf);
                Assert.Contains("<Autostart>true</Autostart>", conf);
                Assert.Contains("<StartMinimized>true</StartMinimized>", conf);
                Assert.Contains("<MSNNowPlaying>true</MSNNowPlaying>", conf);
                // Autostart is saved as a Run entry that holds the program's executable path.
                Assert.Equal(Application.ExecutablePath, run().GetValue("NapsterScrobbler"));

                Get<TabControl>(form, "tbctl_main").SelectedIndex = 2;
                autostart.Checked = false;
                logfile.Text = "elsewhere.log";
                // Reset brings back the saved values and discards both unsaved edits above.
                Get<Button>(form, "btn_Reset").PerformClick();
                Assert.True(autostart.Checked);
                Assert.Equal(Path.Combine(h.Dir, "logfile.log"), logfile.Text);

                autostart.Checked = false;
                Get<Button>(form, "btn_save").PerformClick();
                // Saving with autostart off removes the Run entry, so GetValue gives null.
                Assert.Null(run().GetValue("NapsterScrobbler"));

                // A conf that can't be written leaves Save to finish without it.
                File.Delete(Path.Combine(h.ConfigDir, "scrobbler.conf"));
                // A directory in place of the conf file makes the write fail.
                Directory.CreateDirectory(Path.Combine(h.ConfigDir, "scrobbler.conf"));
                Get<TabControl>(form, "tbctl_main").SelectedIndex = 2;
                Get<Button>(form, "btn_save").PerformClick();
                // The tab was set to 2 just before saving, so index 0 shows that Save went on past
                // the failed write.
                Assert.Equal(0, Get<TabControl>(form, "tbctl_main").SelectedIndex);
            }
        }

        [Fact]
        public void WatchingThePlayerShowsTrackTimeStatusProgressAndTrayText()
        {
            using (Harness h = new Harness())
            {
                NapsterScrobblerForm form = h.StartLoggedIn();
                ToolStripStatusLabel status = Get<ToolStripStatusLabel>(form, "toolLbl_Status");
                // No player file exists yet, so the tick shows the error image.
                Tick(form);
                Assert.Equal("error", status.Image.Tag);
                Func<bool> explained = h.AnswerDialog("Start Napster");
                status.PerformClick();
                Assert.True(explained());
                // Only four of the player's seven lines are written, so the album and title are
                // missing.
                File.WriteAllLines(h.PlayerFile, new[] { "0:01", "3:45", "", "Artist" });
                Tick(form);
                explained = h.AnswerDialog("Not all components found");
                status.PerformClick();
                Assert.True(explained());

                // Three ticks at length 225 s (3:45); the first only finds the track, so the play
                // counter is 2.
                h.PlayFor(form, 3, 225, "Artist", "Album", "Title");
                Assert.Equal("play", status.Image.Tag);
                Assert.Equal("Artist", Get<Label>(form, "lbl_Artist").Text);
                Assert.Equal("Title", Get<Label>(form, "lbl_title").Text);
                Assert.Equal("Album", Get<Label>(form, "lbl_Album").Text);
                Assert.Equal("0:03/3:45", Get<Label>(form, "lbl_time").Text);
                ToolStripProgressBar progress = Get<ToolStripProgressBar>(form, "toolStrip_ProgressBarScrobbling");
                // The progress maximum is half the length, 225 / 2 = 112 in integer division.
                Assert.Equal(112, progress.Maximum);
                Assert.Equal(2, progress.Value);
                Assert.Equal("Artist-Title", Get<NotifyIcon>(form, "tray_scrobbler").Text);
                // The player file still says 0:03, so a tick with an unchanged position counts as
                // a pause.
                Tick(form);
                Assert.Equal("pause", status.Image.Tag);
                // Empty position and length; after two ticks with them the status shows stop.
                h.Player("", "");
                Tick(form);
                Tick(form);
                Assert.Equal("stop", status.Image.Tag);
            }
        }

        [Fact]
        public void EachNewTrackIsAnnouncedAsNowPlaying()
        {
            using (Harness h = new Harness())
            {
                NapsterScrobblerForm form = h.StartLoggedIn();
                h.PlayFor(form, 2, 200, "Announced");
                Assert.True(WaitFor(() => h.LastfmLog.Contains("nowplaying " + User + ": Announced - Title -> OK")));
            }
        }

        [Fact]
        public void APlayHeardLongEnoughIsScrobbledAndOfferedForTagging()
        {
            using (Harness h = new Harness())
            {
                NapsterScrobblerForm form = h.StartLoggedIn();
                ToolStripStatusLabel text = Get<ToolStripStatusLabel>(form, "toolLbl_Scrobbler");
                // At 40 s length, 21 ticks give a counter of 20, half the length, which is enough
                // to scrobble; the next track makes the form submit this one.
                h.PlayFor(form, 21, 40, "Scrobbled");
                h.PlayFor(form, 2, 200, "Short");
                Assert.Equal("previous song scrobbled", text.Text);
                Assert.True(WaitFor(() => h.LastfmLog.Contains("scrobble " + User + ": Scrobbled - Title (40 s) -> OK")));
                h.Player("", "");
                // "Short" ends with a counter of 1 out of the 100 it needs, so it is reported as
                // not sent.
                Tick(form);
                Assert.Equal("previous song has not been sent", text.Text);
                Assert.Equal("not enough hearing time", text.ToolTipText);

                ComboBox songs = Get<ComboBox>(form, "cmbBox_SongToTag");
                Call(songs, "OnEnter", EventArgs.Empty);
                // Entering the combo box lists the submitted plays under a header row; the unsent
                // short play is absent.
                Assert.Equal(new[] { "----- Previously submitted -----", "Scrobbled - Title( Album )" },
                             songs.Items.Cast<object>().Select(i => i.ToString()));
            }
        }

        [Fact]
        public void PlaysThatCannotBeSentAreCachedOverARestartAndSentAfterLogin()
        {
            using (Harness h = new Harness())
            {
                NapsterScrobblerForm form = h.StartLoggedIn();
                IWebProxy proxy = WebRequest.DefaultWebProxy;
                // Port 9 on this machine is set as proxy for every WebRequest, so sending fails
                // and the play goes to the cache.
                WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:9");
                try
                {
                    h.PlayFor(form, 21, 40, "Cached");
                    h.Player("", "");
                    Tick(form);
                    string cache = Path.Combine(h.ConfigDir, "cachedSongs.xml");
                    Assert.True(WaitFor(() => h.Read(cache).Contains("<Artist>Cached</Artist>")));
                }
                finally
                {
                    // Restored in finally so that a failure here does not break the sending of
                    // later tests.
                    WebRequest.DefaultWebProxy = proxy;
                }
                // Closing and starting again checks that the cache survives a restart; the new
                // form reads the conf saved by the first one.
                form.Close();

                form = h.Start();
                // Shortens the scrobbler's retry timer so the cached play is sent well within
                // WaitFor's 20 s.
                Get<System.Timers.Timer>(Get<Audioscrobbler>(form, "scrobbler"), "timer_submit").Interval = 100;
                Assert.True(WaitFor(() => h.LastfmLog.Contains("scrobble " + User + ": Cached - Title (40 s) -> OK")));
                // Once the play has been sent it is dropped from the cache file.
                Assert.True(WaitFor(() => !h.Read(Path.Combine(h.ConfigDir, "cachedSongs.xml")).Contains("<Artist>Cached</Artist>")));
            }
        }

        [Fact]
        public void TagsAreLoadedSentAndReloadedForTheCurrentOrAPickedTrack()
        {
            using (Harness h = new Harness())
            {
                NapsterScrobblerForm form = h.Start();
                Get<TabControl>(form, "tbctl_main").SelectedIndex = 1;
                Button send = Get<Button>(form, "btn_SendTags");
                Assert.True(WaitFor(() => send.Enabled));
                send.PerformClick();
                // Sending tags before any login fails and says so in the status text.
                Assert.Equal("Some tags were not send", Get<ToolStripStatusLabel>(form, "toolLbl_Scrobbler").Text);

                Login(form);
                string artist = "Tagged " + Guid.NewGuid().ToString("N");
                // The first play is long enough to be submitted and so appears in the tag song
                // list; the second becomes the current track.
                h.PlayFor(form, 21, 40, "Picked " + artist);
                h.PlayFor(form, 2, 200, artist);
                Get<TabControl>(form, "tbctl_main").SelectedIndex = 1;
                Assert.True(WaitFor(() => Get<Label>(form, "lbl_ArtistTag").Text == artist));
                RichTextBox artistTags = Get<RichTextBox>(Get<TagEditor>(form, "tagEditor_Artist"), "richEdt_Tags");
                RichTextBox albumTags = Get<RichTextBox>(Get<TagEditor>(form, "tagEditor_Album"), "richEdt_Tags");
                RichTextBox trackTags = Get<RichTextBox>(Get<TagEditor>(form, "tagEditor_Track"), "richEdt_Tags");
                artistTags.Text = "electro; live";
                albumTags.Text = "debut";
                trackTags.Text = "favourite";
                send.PerformClick();
                Assert.Equal("Tags send", Get<ToolStripStatusLabel>(form, "toolLbl_Scrobbler").Text);
                Assert.Contains("tagArtist " + User + ": " + artist + " ['electro', 'live'] -> OK", h.LastfmLog);

                artistTags.Text = albumTags.Text = trackTags.Text = "";
                Get<Button>(form, "btn_ReloadTags").PerformClick();
                Assert.True(WaitFor(() => send.Enabled));
                // Reloaded tags come back each followed by "; ".
                Assert.Equal("electro; live; ", artistTags.Text);
                Assert.Equal("debut; ", albumTags.Text);
                Assert.Equal("favourite; ", trackTags.Text);

                ComboBox songs = Get<ComboBox>(form, "cmbBox_SongToTag");
                Call(songs, "OnEnter", EventArgs.Empty);
                // The last entry is the earlier submitted "Picked" track; choosing it loads that
                // track, which has no tags.
                songs.SelectedIndex = songs.Items.Count - 1;
                Assert.True(WaitFor(() => send.Enabled && Get<Label>(form, "lbl_ArtistTag").Text == "Picked " + artist));
                Assert.Equal("", artistTags.Text);
            }
        }

        [Fact]
        public void TheTagEditorCompletesAndCtrlTPicksFromTheList()
        {
            using (Harness h = new Harness())
            {
                NapsterScrobblerForm form = h.StartLoggedIn();
                h.PlayFor(form, 2, 200, "Completed");
                Get<TabControl>(form, "tbctl_main").SelectedIndex = 1;
                Button send = Get<Button>(form, "btn_SendTags");
                Assert.True(WaitFor(() => Get<Label>(form, "lbl_ArtistTag").Text == "Completed"));
                TagEditor editor = Get<TagEditor>(form, "tagEditor_Artist");
                RichTextBox box = Get<RichTextBox>(editor, "richEdt_Tags");
                // Sending and reloading these tags puts them in the editor's list, which
                // completion and Ctrl+T draw from.
                box.Text = "progressive; pop";
                send.PerformClick();
                Get<Button>(form, "btn_ReloadTags").PerformClick();
                Assert.True(WaitFor(() => send.Enabled));

                box.Text = "pr";
                box.SelectionStart = 2;
                // With the caret after "pr", key up completes the word and selects the added part,
                // so typing on replaces it.
                Call(box, "OnKeyUp", new KeyEventArgs(Keys.R));
                Assert.Equal("progressive", box.Text);
                Assert.Equal("ogressive", box.SelectedText);

                box.Text = "";
                // Ctrl+T opens the balloon with the tag list.
                Call(box, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.T));
                TagBalloon balloon = Get<TagBalloon>(editor, "balloon");
                Assert.True(balloon.Visible);
                ListBox list = Get<ListBox>(balloon, "lstBox");
                // P, O, P narrows the list to "pop" and Enter puts it in the box followed by "; ".
                Press(list, Keys.P, Keys.O, Keys.P, Keys.Enter);
                Assert.Equal("pop; ", box.Text);
            }
        }

        [Fact]
        public void MessengerIsToldOfEachNewTrackAndClearedOnStopOrWhenTurnedOff()
        {
            using (Harness h = new Harness())
            {
                NapsterScrobblerForm form = h.StartLoggedIn();
                // Counts newlines in the messenger file: "a\nb\n" splits into 3 pieces, so 2
                // notices; a missing file reads as "" and gives 0.
                Func<int> notices = () => h.Read(h.MsnFile).Split('\n').Length - 1;
                h.PlayFor(form, 2, 200, "Unannounced");
                // Messenger notices are off by default, so nothing is written.
                Assert.Equal(0, notices());

                Get<TabControl>(form, "tbctl_main").SelectedIndex = 2;
                Get<CheckBox>(form, "chkBox_MSNNotification").Checked = true;
                Get<Button>(form, "btn_save").PerformClick();
                h.PlayFor(form, 2, 200, "Messenger");
                Assert.Equal(1, notices());
                h.Player("", "");
                Tick(form);
                // Stopping writes a second line that clears the messenger text.
                Assert.Equal(2, notices());

                Get<TabControl>(form, "tbctl_main").SelectedIndex = 2;
                Get<CheckBox>(form, "chkBox_MSNNotification").Checked = false;
                Get<Button>(form, "btn_save").PerformClick();
                // Turning the option off and saving writes one more clearing line; later ticks
                // write nothing.
                Assert.Equal(3, notices());
                Tick(form);
                Assert.Equal(3, notices());
            }
        }

        [Fact]
        public void LoginNowPlayingAndSubmitAreLoggedToTheChosenFile()
        {
            using (Harness h = new Harness())
            {
                NapsterScrobblerForm form = h.StartLoggedIn();
                string first = Path.Combine(h.ConfigDir, "logfile.log");
                string second = Path.Combine(h.Dir, "second.log");
                // With no log file chosen, the log goes to logfile.log in the config folder and
                // records the login.
                Assert.Contains("log in as " + User, h.Read(first));

                Get<TabControl>(form, "tbctl_main").SelectedIndex = 2;
                Get<TextBox>(form, "txt_Logfile").Text = second;
                Get<Button>(form, "btn_save").PerformClick();
                // The change is logged to the old file; later entries go to the new one.
                Assert.Contains("Logfile changed", h.Read(first));
                h.PlayFor(form, 21, 40, "Logged");
                h.Player("", "");
                Tick(form);
                // The submit is awaited because it is sent in the background; the now-playing line
                // was written earlier, when the track began.
                Assert.True(WaitFor(() => h.Read(second).Contains(" - Submit Logged - Title/")));
                Assert.Contains(" - Now Playing Logged - Title/", h.Read(second));
            }
        }
    }
}
