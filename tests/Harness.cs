using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace NapsterScrobbler.Tests
{
    /// <summary>
    /// Runs the program's own form against the stand-ins that stubs/with-hosts.sh starts: each test
    /// gets a config folder, a player file and a messenger file of its own.
    /// </summary>
    public class Harness : IDisposable
    {
        public static readonly string User = Environment.GetEnvironmentVariable("LASTFM_ACCOUNT").Split(':')[0];
        public static readonly string Password = Environment.GetEnvironmentVariable("LASTFM_ACCOUNT").Split(':')[1];
        private static readonly string lastfmLog = Environment.GetEnvironmentVariable("LASTFM_LOG");

        public readonly string Dir = Path.Combine(Path.GetTempPath(), "napster-tests", Guid.NewGuid().ToString("N"));
        private readonly long lastfmStart;
        private readonly List<Form> forms = new List<Form>();
        private readonly List<System.Windows.Forms.Timer> answerers = new List<System.Windows.Forms.Timer>();

        public Harness()
        {
            Directory.CreateDirectory(Dir);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Dir);
            Environment.SetEnvironmentVariable("NAPSTER_PLAYER_FILE", PlayerFile);
            Environment.SetEnvironmentVariable("MSN_MESSENGER_FILE", MsnFile);
            lastfmStart = new FileInfo(lastfmLog).Length;
        }

        public string ConfigDir { get { return Path.Combine(Dir, "NapsterScrobbler"); } }
        public string PlayerFile { get { return Path.Combine(Dir, "player.txt"); } }
        public string MsnFile { get { return Path.Combine(Dir, "msn.txt"); } }

        /// <summary>What the Last.fm stand-in logged since this test began.</summary>
        public string LastfmLog
        {
            get
            {
                using (FileStream f = new FileStream(lastfmLog, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    f.Seek(lastfmStart, SeekOrigin.Begin);
                    return new StreamReader(f).ReadToEnd();
                }
            }
        }

        public string Read(string file)
        {
            return File.Exists(file) ? File.ReadAllText(file) : "";
        }

        /// <summary>Writes the player's controls: position, length, unused, artist, album, title, unused.</summary>
        public void Player(string position, string length, string artist = "", string album = "", string title = "")
        {
            File.WriteAllLines(PlayerFile, new[] { position, length, "", artist, album, title, "" });
        }

        public NapsterScrobblerForm Start()
        {
            NapsterScrobblerForm form = new NapsterScrobblerForm();
            forms.Add(form);
            form.Show();
            return form;
        }

        /// <summary>Starts the program and logs in on the Options page, as on a first start.</summary>
        public NapsterScrobblerForm StartLoggedIn()
        {
            return Login(Start());
        }

        public static NapsterScrobblerForm Login(NapsterScrobblerForm form)
        {
            Get<TabControl>(form, "tbctl_main").SelectedIndex = 2;
            Get<TextBox>(form, "txt_user").Text = User;
            Get<TextBox>(form, "txt_pass").Text = Password;
            Get<Button>(form, "btn_save").PerformClick();
            Xunit.Assert.True(WaitFor(() => form.Text.Contains(User)), "no login");
            // The test moves the player's seconds itself.
            Get<System.Windows.Forms.Timer>(form, "timer_Scrobble").Enabled = false;
            return form;
        }

        /// <summary>
        /// Plays a track from its first second on, one timer tick a second; the first tick finds
        /// the new track, so the play counter ends at seconds - 1.
        /// </summary>
        public void PlayFor(NapsterScrobblerForm form, int seconds, int length, string artist, string album = "Album", string title = "Title")
        {
            for (int s = 1; s <= seconds; s++)
            {
                Player(string.Format("{0}:{1:00}", s / 60, s % 60), string.Format("{0}:{1:00}", length / 60, length % 60), artist, album, title);
                Tick(form);
            }
        }

        public static void Tick(NapsterScrobblerForm form)
        {
            Call(Get<System.Windows.Forms.Timer>(form, "timer_Scrobble"), "OnTick", EventArgs.Empty);
        }

        /// <summary>Sends WM_KEYDOWN for each key to the list, as the keyboard does.</summary>
        public static void Press(ListBox list, params Keys[] keys)
        {
            foreach (Keys key in keys)
            {
                Call(list, "ProcessKeyMessage", Message.Create(list.Handle, 0x100, (IntPtr)key, IntPtr.Zero));
            }
        }

        public static T Get<T>(object o, string field)
        {
            return (T)o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        public static object Call(object o, string method, params object[] args)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly);
                if (m != null)
                {
                    return m.Invoke(o, args);
                }
            }
            throw new MissingMethodException(method);
        }

        /// <summary>Lets the form's message loop run until the condition holds or 20 s pass.</summary>
        public static bool WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > 20000)
                {
                    return false;
                }
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        /// <summary>
        /// Answers the next dialog with this caption as a user would, with its OK button; the
        /// result tells whether one was shown.
        /// </summary>
        public Func<bool> AnswerDialog(string caption)
        {
            bool seen = false;
            System.Windows.Forms.Timer answerer = new System.Windows.Forms.Timer();
            answerer.Interval = 100;
            answerer.Tick += delegate
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Text == caption).ToList())
                {
                    seen = true;
                    answerer.Stop();
                    box.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
                }
            };
            answerers.Add(answerer);
            answerer.Start();
            return () => seen;
        }

        public void Dispose()
        {
            answerers.ForEach(a => a.Dispose());
            foreach (Form form in forms)
            {
                form.Close();
            }
            Application.DoEvents();
        }
    }
}
