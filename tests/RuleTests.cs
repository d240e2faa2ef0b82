/*
 * Tests for the scrobbler's scrobbling rule, offline cache, retries, tag parsing, tag editor, tag
 * pick list and form layout. Most tests run inside a Harness that supplies the config directory,
 * the last.fm log and the player simulation, and disposes all of it at the end. Get and Call reach
 * private fields and methods by name, so renaming those members breaks the tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;
using static NapsterScrobbler.Tests.Harness;

namespace NapsterScrobbler.Tests
{
    /// <summary>The rules, branches and error paths that the jobs rest on.</summary>
    public class RuleTests
    {
        /// <summary>
        /// Worked cases: a 30 s song heard 31 s is refused because it is not longer than 30 s. A 32
        /// s song heard 17 s passes because 17 is over half (16). A 600 s song heard 241 s passes
        /// on the 240 s rule although half would be 300.
        /// </summary>
        [Theory]
        [InlineData(30, 31, "not enough hearing time")]
        [InlineData(32, 17, "")]
        [InlineData(600, 241, "")]
        public void APlayIsScrobbledWhenLongerThan30SecondsAndHalfHeardOr240SecondsHeard(int length, int seconds, string refusal)
        {
            using (Harness h = new Harness())
            {
                NapsterScrobblerForm form = h.StartLoggedIn();
                ToolStripStatusLabel text = Get<ToolStripStatusLabel>(form, "toolLbl_Scrobbler");
                // The label stays empty after this play because the verdict on a play is shown
                // only once the next song starts.
                h.PlayFor(form, seconds, length, "Rule " + length);
                Assert.Equal("", text.Text);
                // Starting another song ends the rule song, so the label and its tooltip now
                // report the verdict on it.
                h.PlayFor(form, 2, 200, "Next");
                Assert.Equal(refusal == "" ? "previous song scrobbled" : "previous song has not been sent", text.Text);
                // The tooltip holds the refusal reason, or is empty when the play was scrobbled.
                Assert.Equal(refusal, text.ToolTipText);
            }
        }

        [Fact]
        public void OfflinePlaysAreCachedOnceEachAndReloadedAfterARestart()
        {
            using (Harness h = new Harness())
            {
                Directory.CreateDirectory(h.ConfigDir);
                // This scrobbler is never connected, so each submitted play goes to the cache file
                // in the config directory.
                Audioscrobbler offline = new Audioscrobbler(User, Audioscrobbler.md5(Password));
                Song song = new Song(200, "Twice", "Title", "Album");
                Song later = new Song(200, "Twice", "Title", "Album");
                // Same metadata but a start time 300 later, so this counts as a second play.
                later.StartPlaying = song.StartPlaying + 300;
                offline.submit(song);
                // Submitting the same play again must not add a second cache entry.
                offline.submit(song);
                offline.submit(later);
                string cache = h.Read(Path.Combine(h.ConfigDir, "cachedSongs.xml"));
                Assert.Equal(2, Regex.Matches(cache, "<Artist>Twice</Artist>").Count);

                // A new instance reloads cachedSongs.xml when constructed, so both cached plays
                // come back.
                Audioscrobbler restarted = new Audioscrobbler(User, Audioscrobbler.md5(Password));
                Assert.Equal(2, Get<List<CachedSong>>(restarted, "cached_songs").Count);
            }
        }

        [Fact]
        public void ACachedPlayThatFailsFourTimesForcesANewLogin()
        {
            using (Harness h = new Harness())
            {
                NapsterScrobblerForm form = h.StartLoggedIn();
                // Shortens the cached-song submit timer to 100 ms so the four failed attempts
                // happen within the wait.
                Get<System.Timers.Timer>(Get<Audioscrobbler>(form, "scrobbler"), "timer_submit").Interval = 100;
                // Another login of the same user ends the form's session.
                Audioscrobbler other = new Audioscrobbler(User, Audioscrobbler.md5(Password));
                other.lastFMStatusEvent += delegate { };
                other.connect();
                Assert.True(WaitFor(() => other.Connected));

                // 21 of 40 s is over half, so the play is scrobbled, but the form's session is no
                // longer valid.
                h.PlayFor(form, 21, 40, "Refused");
                h.Player("", "");
                // The tick lets the form pick up the player state set just above.
                Tick(form);
                Assert.True(WaitFor(() => h.LastfmLog.Contains("scrobble " + User + ": Refused - Title (40 s) -> OK")));
                // Four failed sends of the cached play are logged before it finally goes through.
                Assert.Equal(4, Regex.Matches(h.Read(form.Config.Logfile), "Failed Sending Cached Song Refused").Count);
                // Three successful handshakes: the form's first login, the other login, and the
                // new one forced after the fourth failure.
                Assert.Equal(3, Regex.Matches(h.LastfmLog, "handshake " + User + " -> OK").Count);
            }
        }

        [Fact]
        public void ARefusedOrFailedHandshakeIsRetriedWithADoubledDelay()
        {
            using (Harness h = new Harness())
            {
                // The hash of a wrong password makes the server answer BADAUTH.
                Audioscrobbler scrobbler = new Audioscrobbler(User, Audioscrobbler.md5("wrong"));
                List<string> responses = new List<string>();
                scrobbler.lastFMStatusEvent += (sender, e) => { lock (responses) responses.Add(e.Connected + " " + e.Response); };
                System.Timers.Timer retry = Get<System.Timers.Timer>(scrobbler, "timer_connect");
                scrobbler.connect();
                Assert.True(WaitFor(() => responses.Count == 1));
                Assert.Equal("False BADAUTH", responses[0]);
                Assert.True(retry.Enabled);
                // After the first refusal the retry timer starts at 60000 ms.
                Assert.Equal(60000, retry.Interval);

                // Shrinking the interval makes the retry fire soon, and the doubling then yields
                // 200.
                retry.Interval = 100;
                Assert.True(WaitFor(() => responses.Count == 2));
                // Stops further retries so the interval can be read before it doubles again.
                retry.Enabled = false;
                Assert.Equal(200, retry.Interval);
                Assert.Equal(2, Regex.Matches(h.LastfmLog, "handshake " + User + " -> BADAUTH").Count);

                IWebProxy proxy = WebRequest.DefaultWebProxy;
                // A proxy on local port 9 makes the handshake fail at the network level instead of
                // with BADAUTH.
                WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:9");
                try
                {
                    scrobbler.connect();
                    Assert.True(WaitFor(() => responses.Count == 3));
                    retry.Enabled = false;
                }
                finally
                {
                    // The default proxy is process-wide, so it is restored even if the wait fails.
                    WebRequest.DefaultWebProxy = proxy;
                }
                Assert.StartsWith("False ", responses[2]);
                Assert.NotEqual("False BADAUTH", responses[2]);
                // A network failure doubles the delay too: 200 becomes 400.
                Assert.Equal(400, retry.Interval);
            }
        }

        [Fact]
        public void TagRepliesParseUpToABadCountAndTagsFireOnlyWithAllSevenLists()
        {
            using (Harness h = new Harness())
            {
                Audioscrobbler scrobbler = new Audioscrobbler(User, "");
                // Parsing stops at "many": "a" is kept, and "c" after the bad count is not read.
                List<Tag> parsed = (List<Tag>)Call(scrobbler, "parseTagList",
                    "<toptags><tag><name>a</name><count>3</count></tag><tag><name>b</name><count>many</count></tag>" +
                    "<tag><name>c</name><count>1</count></tag></toptags>");
                Assert.Equal(new[] { "a" }, parsed.Select(t => t.Name));
                // Input that is not XML gives an empty list, not an exception.
                Assert.Empty((List<Tag>)Call(scrobbler, "parseTagList", "not xml"));

                Tags tags = new Tags(new Song(200, "Artist", "Title", "Album"));
                tags.TopTagsAlbum = tags.TopTagsArtist = tags.TopTagsTrack = parsed;
                tags.UserTagsAlbum = tags.UserTagsArtist = tags.UserTagsTrack = parsed;
                int fired = 0;
                scrobbler.tagsLoadedEvent += delegate { fired++; };
                // Six of the seven lists are set, so the event must not fire.
                Call(scrobbler, "checkAndFireTags", tags);
                Assert.Equal(0, fired);
                tags.UserTagsAll = parsed;
                Call(scrobbler, "checkAndFireTags", tags);
                Assert.Equal(1, fired);
            }
        }

        [Fact]
        public void TheEditorDropsDuplicateTagsAndCompletesTheUsersTagsFirst()
        {
            // Entries are trimmed, blanks dropped, and duplicates compared without case, keeping
            // the first spelling.
            Assert.Equal(new[] { "Rock", "Pop" }, TagEditor.removeDuplicates(new[] { " Rock", " rock ", " ", "Pop" }));

            TagEditor editor = new TagEditor();
            RichTextBox box = Get<RichTextBox>(editor, "richEdt_Tags");
            box.Text = "ro";
            box.SelectionStart = 2;
            // With no tags loaded yet, typing completes nothing.
            Call(box, "OnKeyUp", new KeyEventArgs(Keys.O));
            Assert.Equal("ro", box.Text);
            editor.setTags(new List<Tag> { new Tag("Jazz", 1, ""), new Tag("jazz", 1, "") },
                           new List<Tag> { new Tag("Rock", 5, "") },
                           new List<Tag> { new Tag("Rockabilly", 1, "") });
            // The first list fills the box; "Jazz" and "jazz" collapse into one entry.
            Assert.Equal("Jazz; ", box.Text);
            Assert.Equal(new[] { "Jazz" }, editor.getTags());

            box.Text = "Jazz; ro";
            box.SelectionStart = 8;
            Call(box, "OnKeyUp", new KeyEventArgs(Keys.O));
            // Completion picks "rockabilly" from the third list, not "Rock" from the second, and
            // writes it in lowercase.
            Assert.Equal("Jazz; rockabilly", box.Text);

            box.Text = "ro";
            box.SelectionStart = 2;
            // Backspace never triggers completion.
            Call(box, "OnKeyUp", new KeyEventArgs(Keys.Back));
            Assert.Equal("ro", box.Text);
        }

        [Fact]
        public void ThePickListJumpsToTheTypedPrefixAndAClickPicksATag()
        {
            using (Form owner = new Form())
            {
                TextBox anchor = new TextBox();
                anchor.Location = new System.Drawing.Point(20, 30);
                owner.Controls.Add(anchor);
                // The owner must be shown so the anchor has a screen position for PointToScreen.
                owner.Show();
                TagBalloon balloon = new TagBalloon(new[] { "pop", "post-rock", "progressive" });
                string picked = null;
                balloon.TagClickedEvent += (sender, e) => picked = e.Tag;
                balloon.ShowBalloon(anchor);
                // Beside the anchor, level with its top.
                Assert.Equal(anchor.PointToScreen(System.Drawing.Point.Empty) + new System.Drawing.Size(anchor.Width + 10, 0), balloon.Location);
                ListBox list = Get<ListBox>(balloon, "lstBox");

                // Typing builds a prefix: "pos" selects the first item starting with it.
                Press(list, Keys.P, Keys.O, Keys.S);
                Assert.Equal("post-rock", list.SelectedItem);
                // Backspace shortens the prefix to "po", so selection returns to "pop".
                Press(list, Keys.Back);
                Assert.Equal("pop", list.SelectedItem);

                list.SelectedItem = "progressive";
                // A click reports the selected item through TagClickedEvent and then disposes the
                // balloon.
                Call(list, "OnClick", EventArgs.Empty);
                Assert.Equal("progressive", picked);
                Assert.True(balloon.IsDisposed);
            }
        }

        [Fact]
        public void EveryControlOfEveryTabIsInSight()
        {
            using (Harness h = new Harness())
            {
                NapsterScrobblerForm form = h.StartLoggedIn();
                TabControl tabs = Get<TabControl>(form, "tbctl_main");
                foreach (TabPage page in tabs.TabPages)
                {
                    tabs.SelectedTab = page;
                    // Lets the newly selected page finish its layout before positions are read.
                    Application.DoEvents();
                    foreach (Control control in page.Controls)
                    {
                        // A scrolling panel brings its own controls into sight.
                        Assert.True(control.Top < page.ClientSize.Height, page.Text + ": " + control.Name);
                    }
                }
            }
        }
    }
}
