using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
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
            List<string> seen = new List<string>();
            int step = 0;
            System.Windows.Forms.Timer user = new System.Windows.Forms.Timer();
            user.Interval = 500;
            user.Tick += delegate
            {
                steps[step++](Application.OpenForms.OfType<NapsterScrobblerForm>().SingleOrDefault(), seen);
                if (step == steps.Length)
                {
                    user.Stop();
                }
            };
            user.Start();
            typeof(NapsterScrobblerForm).Assembly.GetType("NapsterScrobbler.NapsterScrobblerStarter")
                .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            return seen;
        }

        private static ToolStripItem TrayItem(NapsterScrobblerForm form, string text)
        {
            return Get<NotifyIcon>(form, "tray_scrobbler").ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == text);
        }

        [Fact]
        public void Job1_StartOpensTheWindowThatMinimizesToTheTrayAndExitEndsIt()
        {
            using (Harness h = new Harness())
            {
                List<string> seen = RunProgram(
                    (form, s) =>
                    {
                        s.Add(form.Visible + " " + Get<TabControl>(form, "tbctl_main").SelectedTab.Text);
                        form.WindowState = FormWindowState.Minimized;
                    },
                    (form, s) =>
                    {
                        s.Add("minimized " + form.Visible);
                        Call(Get<NotifyIcon>(form, "tray_scrobbler"), "OnDoubleClick", EventArgs.Empty);
                    },
                    (form, s) =>
                    {
                        s.Add("double click " + form.Visible);
                        form.WindowState = FormWindowState.Minimized;
                    },
                    (form, s) => TrayItem(form, "Show").PerformClick(),
                    (form, s) =>
                    {
                        s.Add("show " + form.Visible);
                        TrayItem(form, "Exit").PerformClick();
                    });
                Assert.Equal(new[] { "True Options", "minimized False", "double click True", "show True" }, seen);
                Assert.True(File.Exists(Path.Combine(h.ConfigDir, "cachedSongs.xml")));

                Configuration config = Configuration.Load(Path.Combine(h.ConfigDir, "scrobbler.conf"));
                config.StartMinimized = true;
                config.Save(Path.Combine(h.ConfigDir, "scrobbler.conf"));
                seen = RunProgram((form, s) =>
                {
                    s.Add("start minimized shows " + (form != null));
                    Application.ExitThread();
                });
                Assert.Equal(new[] { "start minimized shows False" }, seen);
            }
        }

        [Fact]
        public void Job2_LoginWritesTheConfWithTheMd5AndRefusesMissingOrWrongData()
        {
            using (Harness h = new Harness())
            {
                NapsterScrobblerForm form = h.Start();
                TabControl tabs = Get<TabControl>(form, "tbctl_main");
                TextBox user = Get<TextBox>(form, "txt_user");
                TextBox pass = Get<TextBox>(form, "txt_pass");
                Button save = Get<Button>(form, "btn_save");
                Assert.Equal(2, tabs.SelectedIndex);
                Assert.True(Get<CheckBox>(form, "chk_changelogin").Checked);

                Func<bool> refused = h.AnswerMessageBox("Invalid Last.fm Login");
                tabs.SelectedIndex = 0;
                Assert.True(WaitFor(refused));
                Assert.Equal(2, tabs.SelectedIndex);

                user.Text = User;
                Func<bool> warned = h.AnswerMessageBox("Invalid last.fm-Login");
                save.PerformClick();
                Assert.True(WaitFor(warned));
                Assert.Equal(2, tabs.SelectedIndex);

                user.Text = User;
                pass.Text = "wrong";
                Func<bool> badLogin = h.AnswerMessageBox("Bad login data");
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
                Assert.Contains("<PassMD5>" + Audioscrobbler.md5(Password) + "</PassMD5>", conf);
                Assert.DoesNotContain(">" + Password + "<", conf);
            }
        }
    }
}
