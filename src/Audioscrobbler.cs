/*
 * Keeps a user's session with the scrobbling web service, reports played songs to it, and holds
 * plays that could not be sent in a cache that is saved to disk. connect starts an asynchronous
 * handshake, and its callback stores the session ID and the now-playing and submission URLs.
 * nowPlaying and submit read those fields: nowPlaying sends only while connected is true, and
 * submit caches the play when it is false. Failed or timed-out submissions go into cached_songs,
 * which is saved as XML after each change and reloaded by the constructor; timer_submit resends
 * them until the server answers OK, or forces a new handshake after repeated failures.
 * timer_connect retries the handshake, doubling its interval after each failure. A separate path
 * sends seven tag requests that fill one shared Tags object and raises tagsLoadedEvent once every
 * list is set, while tag updates go out synchronously through an XML-RPC proxy.
 */
using System;
using System.Xml;
using System.Threading;
using System.Net;
using System.IO;
using System.Timers;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Xml.Serialization;
using CookComputing.XmlRpc;

namespace NapsterScrobbler {
    /// <summary>
    /// Callbacks run on thread-pool threads and System.Timers.Timer events also run there, so
    /// connected, sessionID, the URLs and the cache list are touched from threads other than the
    /// caller's; only the cache list has a lock.
    /// </summary>
    public class Audioscrobbler {
        /// <summary>
        /// Sent as the v parameter of the handshake URL; clientID goes in as c.
        /// </summary>
        private const string clientVer = "1.0";
        private const string clientID = "tst";

        private string user;
        /// <summary>
        /// Holds a hex MD5 digest supplied by the caller, not the password itself; connect and the
        /// tagging calls hash it again with a timestamp to build each auth token.
        /// </summary>
        private string passwordMD5;
        /// <summary>
        /// These three are set only by a successful handshake, from the second, third and fourth
        /// lines of its reply; before that they are null, and the send paths depend on connected
        /// being false.
        /// </summary>
        private string sessionID;
        private string submissionURL;
        private string nowplayingURL;

        /// <summary>
        /// Per-user application data folder named after the product; the cache file is kept here.
        /// </summary>
        private string fileRoot = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), Application.ProductName);
        private string filenameCachedSongs;

        /// <summary>
        /// Both start values are 30 s; resubmitInit_ms is also the wait limit passed to every
        /// RegisterWaitForSingleObject call in this class.
        /// </summary>
        private const int reconnectInit_ms = 30000;
        private const int resubmitInit_ms = 30000;
        /// <summary>
        /// Written only by the handshake callbacks and read by every sending method before it
        /// builds a request.
        /// </summary>
        private bool connected;
        private System.Timers.Timer timer_connect = new System.Timers.Timer();
        private System.Timers.Timer timer_submit = new System.Timers.Timer();
        /// <summary>
        /// Guards cached_songs in addToCache, removeFromCache and timer_submit_tick, which also
        /// covers submitCached because it is called inside that lock.
        /// </summary>
        private Object cachedSongs_lock = "";

        /// <summary>
        /// Plays waiting to be resent: loaded from disk in the constructor and written back after
        /// each add or remove.
        /// </summary>
        private List<CachedSong> cached_songs;

        /// <summary>
        /// Raised after every handshake outcome (success, refusal, network error or timeout) on a
        /// pool thread, carrying connected and either the server's first reply line or the error
        /// text.
        /// </summary>
        public event LastFMStatusChangedEvent lastFMStatusEvent;
        public event TagsLoadedEvent tagsLoadedEvent;

        public bool Connected {
            get {
                return connected;
            }
        }

        /// <summary>
        /// Both timers start disabled, so nothing contacts the server until connect is called.
        /// Loading the cache here means plays left from an earlier run are resent after the first
        /// successful handshake, because LoginCallback enables timer_submit when the list is not
        /// empty.
        /// </summary>
        public Audioscrobbler(string user, string passwordMD5) {
            this.user = user;
            this.passwordMD5 = passwordMD5;

            this.timer_connect.Elapsed +=new ElapsedEventHandler(timer_connect_tick);
            this.timer_connect.Interval = reconnectInit_ms;
            this.timer_connect.Enabled = false;

            this.timer_submit.Elapsed += new ElapsedEventHandler(timer_submit_tick);
            timer_submit.Interval = resubmitInit_ms;
            this.timer_submit.Enabled = false;

            this.filenameCachedSongs = Path.Combine(this.fileRoot,"cachedSongs.xml");
            this.cached_songs = loadCachedSongs();

            // These URLs contain the user name, so changeLoginData rebuilds them; BeginGetTags
            // appends the query parameters after the '?'.
            this.userTagsArtistRequestBaseURL = "http://ws.audioscrobbler.com/1.0/user/" + user + "/artisttags.xml?";
            this.userTagsTrackRequestBaseURL = "http://ws.audioscrobbler.com/1.0/user/" + user + "/tracktags.xml?";
            this.userTagsAlbumRequestBaseURL = "http://ws.audioscrobbler.com/1.0/user/" + user + "/albumtags.xml?";
            this.userTagsAllRequestBaseURL = "http://ws.audioscrobbler.com/1.0/user/" + user + "/tags.xml?";            
        }
        #region exit and change data
        /// <summary>
        /// Replaces only the credentials and the user-tag URLs; the current session ID, the
        /// connected flag and the timers keep their values, so the new login is used from the next
        /// connect call onwards.
        /// </summary>
        internal void changeLoginData(string username, string passMd5) {
            this.user = username;
            this.passwordMD5 = passMd5;

            this.userTagsArtistRequestBaseURL = "http://ws.audioscrobbler.com/1.0/user/" + user + "/artisttags.xml?";
            this.userTagsTrackRequestBaseURL = "http://ws.audioscrobbler.com/1.0/user/" + user + "/tracktags.xml?";
            this.userTagsAlbumRequestBaseURL = "http://ws.audioscrobbler.com/1.0/user/" + user + "/albumtags.xml?";
            this.userTagsAllRequestBaseURL = "http://ws.audioscrobbler.com/1.0/user/" + user + "/tags.xml?";
        }
        #endregion

        #region handshake
        /// <summary>
        /// Starts the handshake and returns at once; the result arrives in LoginCallback on a pool
        /// thread, or LoginTimeoutCallback runs if no response has come within resubmitInit_ms.
        /// </summary>
        public void connect() {
            // Stops a pending reconnect before the new attempt; the failure and timeout callbacks
            // turn the timer on again.
            this.timer_connect.Stop();
            // Create time-stamp (UNIX-TIMESTAMP)
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            // Whole seconds since the Unix epoch, truncated by the int cast; the same string goes
            // into the t parameter and into the token.
            string timestamp = ((int)ts.TotalSeconds).ToString();

            // The token is the hex MD5 of the stored password hash followed by the timestamp text,
            // for example md5("5f4d…" + "1234567890").
            string authToken = Audioscrobbler.md5(passwordMD5 + timestamp);

            string requestUrl = string.Format("http://post.audioscrobbler.com/?hs=true&p=1.2&c={0}&v={1}&u={2}&t={3}&a={4}",
                                       clientID, clientVer, user, timestamp, authToken);
            WebRequest webRequest = WebRequest.Create(requestUrl);
            webRequest.Method = "GET";

            LoginState loginState = new LoginState(webRequest);
            IAsyncResult requestHandle = webRequest.BeginGetResponse(new AsyncCallback(LoginCallback), loginState);
            // A one-shot wait (last argument true) on the request's handle: if the handle is not
            // signalled within resubmitInit_ms, the callback gets timedOut true; otherwise it gets
            // false.
            ThreadPool.RegisterWaitForSingleObject(requestHandle.AsyncWaitHandle, new WaitOrTimerCallback(LoginTimeoutCallback), loginState, resubmitInit_ms, true);            
        }

        /// <summary>
        /// Reads the handshake reply line by line: the status comes first, then the session ID, the
        /// now-playing URL and the submission URL.
        /// </summary>
        private void LoginCallback(IAsyncResult result) {
            LoginState state = (LoginState)result.AsyncState;
            WebRequest request = state.Request;

            try {
                HttpWebResponse response = (HttpWebResponse)request.EndGetResponse(result);
                Stream responseStream = response.GetResponseStream();
                StreamReader readStream = new StreamReader(responseStream);
                string serverResponse = readStream.ReadToEnd();

                response.Close();
                responseStream.Close();
                readStream.Close();

                // The split is on '\n' only; when the first entry is OK, indexes 1 to 3 are read,
                // so the reply must have at least four lines in that case.
                string[] serverReturn = serverResponse.Split('\n');
                if (!serverReturn[0].Equals("OK")) {
                    //last.fm ist up but didnt agree to the login , so we wait even longer to try again

                    connected = false;
                    Logger.writeToLog(String.Format("Login failed ({0}) - try again in {1}",serverReturn[0], timer_connect.Interval * 2));
                    // Each refused login doubles the wait, giving 30 s, then 60 s, then 120 s and
                    // so on, because the log above and this line both use the current Interval
                    // times two.
                    timer_connect.Interval = timer_connect.Interval * 2;
                    timer_connect.Enabled = true;
                } else {
                    //we logged in successfully

                    connected = true;
                    sessionID = serverReturn[1];
                    nowplayingURL = serverReturn[2];
                    submissionURL = serverReturn[3];
                    Logger.writeToLog("log in as "+user);
                    // Resets the backoff so the next failure starts again from 30 s.
                    timer_connect.Interval = reconnectInit_ms;
                    timer_connect.Stop();

                    // Cached plays are resent only once a session exists; this starts that loop.
                    if (cached_songs.Count > 0) {
                        timer_submit.Enabled = true;
                    }
                }
                // Both branches report the first reply line, which is OK or the server's error
                // word, together with the new connected value.
                this.lastFMStatusEvent(this, new LastFMStatusChangedEventArgs(this.Connected, serverReturn[0]));
            }
            catch (WebException ex) {
                //couldnt connect, last.fm is down - so we wait a little longer to try again

                connected = false;
                // A network failure takes the same doubling path as a refused login.
                Logger.writeToLog(String.Format("Login failed({0})   - try again in {1}ms", ex.Message,timer_connect.Interval * 2));
                timer_connect.Interval = timer_connect.Interval * 2;
                timer_connect.Enabled = true;
                this.lastFMStatusEvent(this, new LastFMStatusChangedEventArgs(this.Connected, ex.Message));
            }
        }
        
        /// <summary>
        /// Called on a pool thread when the wait registered in connect ends; when timedOut is false
        /// the response has already arrived and LoginCallback handles it.
        /// </summary>
        private void LoginTimeoutCallback(object state, bool timedOut) {
            if (timedOut) {
                //timed out
                connected = false;
                Logger.writeToLog("Login request timed out - try again "+timer_connect.Interval * 2);
                timer_connect.Interval = timer_connect.Interval * 2;
                timer_connect.Enabled = true;
                this.lastFMStatusEvent(this, new LastFMStatusChangedEventArgs(this.Connected, "timeout"));
            }
        }
        /// <summary>
        /// connect stops this timer first, so it fires once per attempt and is turned on again only
        /// by a failed or timed-out handshake.
        /// </summary>
        private void timer_connect_tick(Object sender, ElapsedEventArgs e) {             
            connect();            
        }
        #endregion

        #region now playing
        /// <summary>
        /// Sends a now-playing notice that is never cached or retried: when disconnected it returns
        /// silently, and failures are only logged.
        /// </summary>
        public void nowPlaying(Song song) {
            if (!connected) return;
            string postData = "s={0}&a={1}&t={2}&b={3}&l={4}&n={5}&m={6}";
            
            // Artist, title and album are URL-encoded, PlayTime goes in l, and n and m are sent
            // empty.
            postData = string.Format(postData, sessionID, HttpUtility.UrlEncode(song.Artist), HttpUtility.UrlEncode(song.Title), HttpUtility.UrlEncode(song.Album), song.PlayTime, "", "");
            WebRequest webRequest = WebRequest.Create(nowplayingURL);
            webRequest.ContentType = "application/x-www-form-urlencoded";
            webRequest.Method = "POST";

            // The length is set from these UTF-8 bytes, and the callback encodes the same string
            // again, so the two byte counts match.
            byte[] byteArray = UTF8Encoding.UTF8.GetBytes(postData);
            webRequest.ContentLength = byteArray.Length;            

            NowPlayingState requestState = new NowPlayingState(webRequest,nowplayingURL,postData,song);
            // The body is written in NowPlayingCallback once the stream is ready, so the timeout
            // registered next covers only getting the request stream, not the reply.
            IAsyncResult requestHandle = webRequest.BeginGetRequestStream(new AsyncCallback(NowPlayingCallback), requestState);
            ThreadPool.RegisterWaitForSingleObject(requestHandle.AsyncWaitHandle, new WaitOrTimerCallback(NowPlayingTimeoutCallback), requestState, resubmitInit_ms, true);
        }

        /// <summary>
        /// Writes the body, then blocks this pool thread on a synchronous GetResponse; only the
        /// first reply line is logged.
        /// </summary>
        private void NowPlayingCallback(IAsyncResult result) {
            NowPlayingState state = (NowPlayingState)result.AsyncState;
            WebRequest request = state.Request;
            Song song = state.song;

            byte[] byteArray = UTF8Encoding.UTF8.GetBytes(state.parameters);
            try {
                Stream requestStream = request.EndGetRequestStream(result);

                requestStream.Write(byteArray, 0, byteArray.Length);
                requestStream.Close();

                WebResponse response = request.GetResponse();
                if (response == null) {
                    return;
                }

                // Any reply, OK or not, is only logged here; nothing is retried.
                StreamReader readStream = new StreamReader(response.GetResponseStream());
                string serverResponse = readStream.ReadToEnd();
                response.Close();
                readStream.Close();
                string[] serverReturn = serverResponse.Split('\n');
                string msg = String.Format("Now Playing {0} - {1}/{2} ... {3}", song.Artist, song.Title, song.StartPlaying, serverReturn[0]);
                Logger.writeToLog(msg);
            }
            catch (Exception ex) {
                string msg = String.Format("Now Playing {0} - {1}/{2} ... {3}", song.Artist, song.Title, song.StartPlaying, ex.Message);
                Logger.writeToLog(msg);
            }
        }

        /// <summary>
        /// Only logs the timeout; nothing is cached, because now-playing notices are not resent.
        /// </summary>
        private void NowPlayingTimeoutCallback(object state, bool timedOut) {
            if (timedOut) {
                Song song = ((NowPlayingState)state).song;
                string msg = String.Format("Now Playing {0} - {1}/{2} ... timed out", song.Artist, song.Title, song.StartPlaying);
                Logger.writeToLog(msg);
            }
        }
        #endregion

        #region submit song
        /// <summary>
        /// When disconnected, the play goes to the cache before the length, artist and title check
        /// below is reached.
        /// </summary>
        public void submit(Song song) {
            if (!connected) {
                addToCache(song);
                return;
            }
            // A play with zero length, an empty artist or an empty title is dropped without
            // logging.
            if (song.PlayTime == 0 || song.Artist == "" || song.Title == "") {
                return;
            }
            // This is a batch of one, so every array index in the form is [0]; format slot 0 is
            // that index and slot 1 is the session ID.
            int counter = 0;
            string postData = "s={1}&a[{0}]={2}&t[{0}]={3}&i[{0}]={4}&o[{0}]={5}&r[{0}]={6}&l[{0}]={7}&b[{0}]={8}&n[{0}]={9}&m[{0}]={10}";
            // StartPlaying goes in i, "P" in o, PlayTime in l and the album in b; r, n and m are
            // sent empty.
            postData = string.Format(postData, counter, sessionID, HttpUtility.UrlEncode(song.Artist), HttpUtility.UrlEncode(song.Title), song.StartPlaying, "P", "", song.PlayTime, HttpUtility.UrlEncode(song.Album), "", "");

            WebRequest webRequest = WebRequest.Create(submissionURL);

            webRequest.ContentType = "application/x-www-form-urlencoded";
            webRequest.Method = "POST";
            
            byte[] byteArray = UTF8Encoding.UTF8.GetBytes(postData);
            webRequest.ContentLength = byteArray.Length;
            
            SubmitState requestState = new SubmitState(webRequest,submissionURL,postData,song);
            // As with now-playing, the timeout covers only getting the request stream; the reply
            // is read synchronously in SubmitCallback.
            IAsyncResult requestHandle = webRequest.BeginGetRequestStream(new AsyncCallback(SubmitCallback), requestState);
            ThreadPool.RegisterWaitForSingleObject(requestHandle.AsyncWaitHandle, new WaitOrTimerCallback(SubmitTimeoutCallback), requestState, resubmitInit_ms, true);
        }

        /// <summary>
        /// A reply whose first line is not OK, and any exception, puts the play in the cache for
        /// timer_submit to resend.
        /// </summary>
        private void SubmitCallback(IAsyncResult result) {
            SubmitState state = (SubmitState)result.AsyncState;
            WebRequest request = state.Request;
            Song song = state.song;

            byte[] byteArray = UTF8Encoding.UTF8.GetBytes(state.parameters);
            try {
                Stream requestStream = request.EndGetRequestStream(result);
                
                requestStream.Write(byteArray, 0, byteArray.Length);
                requestStream.Close();

                WebResponse response = request.GetResponse();
                if (response == null) {
                    return;
                }
                StreamReader readStream = new StreamReader(response.GetResponseStream());
                string serverResponse = readStream.ReadToEnd();
                response.Close();
                readStream.Close();
                string[] serverReturn = serverResponse.Split('\n');
                string msg = String.Format("Submit {0} - {1}/{2} ... {3}", song.Artist, song.Title, song.StartPlaying,serverReturn[0]);
                Logger.writeToLog(msg);
                if (!serverReturn[0].Equals("OK")) {
                    addToCache(song);
                }
            }
            catch (Exception ex) {
                string msg = String.Format("Submit failed {0} - {1}/{2} ... {3}", song.Artist, song.Title, song.StartPlaying, ex.Message);
                Logger.writeToLog(msg);
                addToCache(song);
            }
        }

        

        /// <summary>
        /// addToCache skips an entry that Equals the song and has the same StartPlaying, so if this
        /// path and SubmitCallback both cache the same play, the list holds it once.
        /// </summary>
        private void SubmitTimeoutCallback(object state, bool timedOut) {
            if (timedOut) {
                Song song = ((SubmitState)state).song;
                // Cancelled, so that the cached play can't also land from this request.
                ((SubmitState)state).Request.Abort();
                addToCache(song);
            }
        }

        /// <summary>
        /// Stops itself when disconnected or when the cache is empty. Otherwise it either resends
        /// every entry or, if any entry has failed more than three times, clears all counters and
        /// starts a new handshake.
        /// </summary>
        private void timer_submit_tick(Object sender, ElapsedEventArgs e) {
            if (!connected) {
                timer_submit.Enabled = false;
                return;
            }
            if (cached_songs.Count == 0) {
                timer_submit.Enabled = false;
                return;
            }
            // The callbacks change the list under the same lock, so these loops and the one in
            // submitCached never see it change.
            lock (cachedSongs_lock) {
                if (cached_songs.Count > 0) {
                    bool failed = false;
                    foreach (CachedSong song in cached_songs) {
                        // The reconnect path needs a count of at least 4: counts {0, 2, 4} lead to
                        // a reconnect, while {3, 3} lead to a resend.
                        if (song.Failed_Submits > 3) {
                            failed = true;
                        }                   
                    }
                    if (!failed) {
                        // submitCached turns this timer off, and only its failure callbacks turn
                        // it on again, so the next tick comes only after some resend has failed.
                        submitCached();
                    }
                    else {
                        // Counters are cleared so that every entry gets four fresh tries in the
                        // new session; LoginCallback turns the timer on again if the cache still
                        // holds entries.
                        timer_submit.Enabled = false;
                        //reconnect
                        foreach (CachedSong song in cached_songs) {
                            song.Failed_Submits = 0;
                        }
                        this.connect();
                    }
                }
            }
            
        }

        /// <summary>
        /// Adds the play under the lock unless a matching entry exists, and rewrites the cache file
        /// after each new entry.
        /// </summary>
        private void addToCache(Song song) {
            lock (cachedSongs_lock) {
                //enable timer when adding first song 
                //otherwise it gets started when the last song failed after the 4 tries
                if (cached_songs.Count == 0) {
                    timer_submit.Enabled = true;
                }

                bool alreadyIn = false;

                foreach (CachedSong s in cached_songs) {
                    if (s.Equals(song) && s.StartPlaying == song.StartPlaying) {
                        alreadyIn = true;
                    }
                }
                if (!alreadyIn) {
                    // Copies the song's fields into a new CachedSong whose failure count starts at
                    // zero.
                    cached_songs.Add(new CachedSong(song));
                    saveCachedSongs();
                    string msg = String.Format("Caching song {0} - {1}/{2}", song.Artist, song.Title, song.StartPlaying);
                    Logger.writeToLog(msg);
                }
            }
        }

        /// <summary>
        /// Matches entries by Equals and StartPlaying, the same test addToCache uses, and saves the
        /// file even when nothing was removed.
        /// </summary>
        private void removeFromCache(CachedSong c) {
            lock (cachedSongs_lock) {
                for (int i = 0; i < cached_songs.Count; i++) {
                    if (c.Equals(cached_songs[i]) && c.StartPlaying == cached_songs[i].StartPlaying) {
                        cached_songs.RemoveAt(i);
                    }
                }
                saveCachedSongs();
            }
        }
                
        /// <summary>
        /// Called from timer_submit_tick while that method holds cachedSongs_lock; starts one
        /// asynchronous request per cached entry, all at once, and each reports to
        /// SubmitCachedCallback.
        /// </summary>
        private void submitCached() {
            timer_submit.Enabled = false;
            if (!connected) return;
            for(int i=0; i< cached_songs.Count; i++) {
                CachedSong currentSong = cached_songs[i];
                int counter = 0;
                string postData = "s={1}&a[{0}]={2}&t[{0}]={3}&i[{0}]={4}&o[{0}]={5}&r[{0}]={6}&l[{0}]={7}&b[{0}]={8}&n[{0}]={9}&m[{0}]={10}";
                // The form is the same single-entry form as in submit, filled with the cached
                // StartPlaying, so the play keeps its original start time rather than the time it
                // is resent.
                postData = string.Format(postData, counter, this.sessionID, HttpUtility.UrlEncode(currentSong.Artist), HttpUtility.UrlEncode(currentSong.Title), currentSong.StartPlaying, "P", "", currentSong.PlayTime, HttpUtility.UrlEncode(currentSong.Album), "", "");

                WebRequest webRequest = WebRequest.Create(this.submissionURL);

                webRequest.ContentType = "application/x-www-form-urlencoded";
                webRequest.Method = "POST";
                
                byte[] byteArray = UTF8Encoding.UTF8.GetBytes(postData);
                webRequest.ContentLength = byteArray.Length;
                
                SubmitCachedState requestState = new SubmitCachedState(webRequest,submissionURL,postData,currentSong);
                IAsyncResult requestHandle = webRequest.BeginGetRequestStream(new AsyncCallback(SubmitCachedCallback), requestState);
                ThreadPool.RegisterWaitForSingleObject(requestHandle.AsyncWaitHandle, new WaitOrTimerCallback(SubmitCachedTimeoutCallback), requestState, resubmitInit_ms, true);           
            }
        }

        /// <summary>
        /// An OK reply removes the entry; anything else raises its failure count and turns
        /// timer_submit on again, so a failing entry is retried every 30 s until its count passes
        /// three and timer_submit_tick reconnects.
        /// </summary>
        private void SubmitCachedCallback(IAsyncResult result) {
            SubmitCachedState state = (SubmitCachedState)result.AsyncState;
            WebRequest request = state.Request;
            CachedSong song = state.song;
            byte[]byteArray = UTF8Encoding.UTF8.GetBytes(state.parameters);
            try {
                Stream requestStream = request.EndGetRequestStream(result);
                requestStream.Write(byteArray, 0, byteArray.Length);
                requestStream.Close();

                WebResponse response = request.GetResponse();
                StreamReader readStream = new StreamReader(response.GetResponseStream());
                string serverResponse = readStream.ReadToEnd();

                response.Close();
                readStream.Close();
                string[] serverReturn = serverResponse.Split('\n');
                string msg = String.Format("Submitting Cached Song {0} - {1}/{2} ... {3}", song.Artist, song.Title, song.StartPlaying, serverReturn[0]);
                Logger.writeToLog(msg);
                if (serverReturn[0].Equals("OK")) {
                    removeFromCache(song);
                }
                else {
                    // The count logged here is the value before the increment below, so the first
                    // failure logs "Failed 0 times already".
                    string failedText = String.Format("Failed Sending Cached Song {0} - {1} / {2}...Failed {3} times already", song.Artist, song.Title, song.StartPlaying, song.Failed_Submits);
                    Logger.writeToLog(failedText);
                    song.Failed_Submits++;
                    timer_submit.Enabled = true;
                }
            }
            catch (Exception ex) {
                string failedText = String.Format("Failed Sending Cached Song {0} - {1} / {2}...Failed {3} times already ({4})", song.Artist, song.Title, song.StartPlaying, song.Failed_Submits, ex.Message);
                Logger.writeToLog(failedText);
                song.Failed_Submits++;
                timer_submit.Enabled = true;
            }      
        }
       
        /// <summary>
        /// A timeout also counts as a failure; unlike the other failure paths, the log here shows
        /// the count after the increment.
        /// </summary>
        private void SubmitCachedTimeoutCallback(object state, bool timedOut) {
            if (timedOut) {
                CachedSong song = ((SubmitCachedState)state).song;
                song.Failed_Submits++;
                timer_submit.Enabled = true;
                string failedText = String.Format("Time out Sending Cached Song {0} - {1} / {2}... Failed {3} times already", song.Artist, song.Title, song.StartPlaying, song.Failed_Submits);
                Logger.writeToLog(failedText);
            }
        }
        
        /// <summary>
        /// FileMode.Create truncates or creates the file, so each save replaces the whole list. Any
        /// error, including a missing folder, is only logged. addToCache and removeFromCache call
        /// this while holding cachedSongs_lock; Dispose calls it without the lock.
        /// </summary>
        private void saveCachedSongs() {
            try {
                FileStream fs = new FileStream(filenameCachedSongs, FileMode.Create);
                XmlSerializer serializer = new XmlSerializer(cached_songs.GetType());
                serializer.Serialize(fs, cached_songs);
                fs.Close();
            }
            catch {
                Logger.writeToLog("Could not save cached songs");
            }
        }

        /// <summary>
        /// Returns the deserialized list and logs its size; an open failure and a parse failure
        /// both reach the catch below.
        /// </summary>
        private List<CachedSong> loadCachedSongs() {
            FileStream fs = null;
            try {
                XmlSerializer serializer = new XmlSerializer(typeof(List<CachedSong>));
                fs = new FileStream(filenameCachedSongs, FileMode.Open);

                List<CachedSong> cachedSongs = (List<CachedSong>)serializer.Deserialize(fs);
                Logger.writeToLog(String.Format("Loaded {0} cached songs", cachedSongs.Count));
                fs.Close();
                return cachedSongs;
            }
            catch {
                // A missing or unreadable cache file gives an empty list, so startup never fails
                // on it; an unreadable one is closed, so that later saves can replace it.
                if (fs != null) fs.Close();
                return new List<CachedSong>();
            }
        }
        #endregion

        #region get tags
        /// <summary>
        /// The top-tag URLs take artist, title or album as path segments; the user-tag URLs below
        /// are filled in by the constructor and by changeLoginData.
        /// </summary>
        private string topTagsTracksRequestBaseURL = "http://ws.audioscrobbler.com/1.0/track/";
        private string topTagsArtistRequestBaseURL = "http://ws.audioscrobbler.com/1.0/artist/";
        private string topTagsAlbumRequestBaseURL = "http://ws.audioscrobbler.com/1.0/album/";
        private string userTagsAllRequestBaseURL = "";
        private string userTagsTrackRequestBaseURL = "";
        private string userTagsArtistRequestBaseURL = "";
        private string userTagsAlbumRequestBaseURL = "";

        /// <summary>
        /// Sends seven requests at once, all filling the same Tags object; results arrive in any
        /// order, and tagsLoadedEvent fires from the callback once all seven lists are set.
        /// </summary>
        public void BeginGetTags(Song s, ref Tags tags) {
            // Path segments use UrlPathEncode, where a space becomes %20, while the user-tag
            // queries below use UrlEncode, where a space becomes +.
            string xmlUrl = topTagsTracksRequestBaseURL + HttpUtility.UrlPathEncode(s.Artist) + "/" + HttpUtility.UrlPathEncode(s.Title) + "/toptags.xml";
            getTagList(xmlUrl, tags, TagRequestState.TagType.TopTagsTrack);
            xmlUrl = topTagsArtistRequestBaseURL + HttpUtility.UrlPathEncode(s.Artist) + "/toptags.xml";
            getTagList(xmlUrl, tags, TagRequestState.TagType.TopTagsArtist);
            xmlUrl = topTagsAlbumRequestBaseURL + HttpUtility.UrlPathEncode(s.Artist) + "/" + HttpUtility.UrlPathEncode(s.Album) + "/toptags.xml";
            getTagList(xmlUrl, tags, TagRequestState.TagType.TopTagsAlbum);

            // This request does not depend on the song: it asks for all of the user's tags.
            xmlUrl = userTagsAllRequestBaseURL;
            getTagList(xmlUrl, tags, TagRequestState.TagType.UserTagsAll);

            xmlUrl = userTagsTrackRequestBaseURL + "artist=" + HttpUtility.UrlEncode(s.Artist) + "&track=" + HttpUtility.UrlEncode(s.Title);            
            getTagList(xmlUrl, tags, TagRequestState.TagType.UserTagsTrack);
           
            xmlUrl = userTagsAlbumRequestBaseURL + "artist=" + HttpUtility.UrlEncode(s.Artist) + "&album=" + HttpUtility.UrlEncode(s.Album);
            getTagList(xmlUrl, tags, TagRequestState.TagType.UserTagsAlbum);
            
            xmlUrl = userTagsArtistRequestBaseURL + "artist=" + HttpUtility.UrlEncode(s.Artist);
            getTagList(xmlUrl, tags, TagRequestState.TagType.UserTagsArtist);
        }

        /// <summary>
        /// Collects every tag element anywhere in the document and reads its name, count and url
        /// children; a missing child leaves "" or 0. Any error ends parsing and returns the tags
        /// read so far, which may be none.
        /// </summary>
        private List<Tag> parseTagList(string xmlString) {
            List<Tag> taglist = new List<Tag>();
            try {
                XmlDocument xD = new XmlDocument();
                // With a null resolver, external DTDs and entities named in the reply are not
                // fetched.
                xD.XmlResolver = null;

                System.IO.StringReader stringReader = new StringReader(xmlString);
                xD.Load(stringReader);
                XmlNodeList nodeList = xD.GetElementsByTagName("tag");

                for (int i = 0; i < nodeList.Count; i++) {
                    XmlNode node = nodeList[i];
                    int count = 0;
                    string url = "";
                    string name = "";

                    foreach (XmlNode child in node.ChildNodes) {

                        if (child.Name == "name") {
                            name = child.InnerText;
                        }
                        if (child.Name == "count") {
                            // A count that is not a number throws here, so this tag is not added
                            // and parsing ends.
                            count = int.Parse(child.InnerText);
                        }
                        if (child.Name == "url") {
                            url = child.InnerText;
                        }
                    }

                    taglist.Add(new Tag(name, count, url));
                }
            }
            catch {

            }
            return taglist;
        }

        /// <summary>
        /// A synchronous XML-RPC call that blocks the caller. It returns false when disconnected,
        /// on any exception, or when the reply does not contain OK, and it builds the token the
        /// same way as connect, with a fresh timestamp.
        /// </summary>
        public bool sendTagsArtist(string artist, string[] taglist) {
            try {
                if (!this.connected) return false;

                // Create time-stamp (UNIX-TIMESTAMP)
                TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                string timestamp = ((int)ts.TotalSeconds).ToString();
                string authToken = Audioscrobbler.md5(passwordMD5 + timestamp);

                ILastFMTagging proxy = XmlRpcProxyGen.Create<ILastFMTagging>();
                string response = proxy.tagArtist(this.user, timestamp, authToken, artist, taglist, "set");
                //the webservice may respond OK even if not reaaly everything went fine
                if (response.Contains("OK")) {
                    return true;
                }
                else {
                    return false;
                }
            }
            catch (Exception) {
                return false;
            }
        }
        /// <summary>
        /// Works the same way as sendTagsArtist, with the song title added to the call.
        /// </summary>
        public bool sendTagsTrack(string artist, string song, string[] taglist) {
            try {
                if (!this.connected) return false;

                // Create time-stamp (UNIX-TIMESTAMP)
                TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                string timestamp = ((int)ts.TotalSeconds).ToString();
                string authToken = Audioscrobbler.md5(passwordMD5 + timestamp);


               
                ILastFMTagging proxy = XmlRpcProxyGen.Create<ILastFMTagging>();
                string response = proxy.tagTrack(this.user, timestamp, authToken, artist, song, taglist, "set");
                //the webservice may respond OK even if not reaaly everything went fine
                if (response.Contains("OK")) {
                    return true;
                }
                else {
                    return false;
                }
            }
            catch (Exception) {
                return false;
            }
        }
        /// <summary>
        /// Here the connected check and the timestamp are outside the try, so only the hashing and
        /// the remote call are inside the catch.
        /// </summary>
        public bool sendTagsAlbum(string artist, string album, string[] taglist) {
            if (!this.connected) return false;

            // Create time-stamp (UNIX-TIMESTAMP)
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            string timestamp = ((int)ts.TotalSeconds).ToString();

            try {
                string authToken = Audioscrobbler.md5(passwordMD5 + timestamp);
                ILastFMTagging proxy = XmlRpcProxyGen.Create<ILastFMTagging>();
                string response = proxy.tagAlbum(this.user, timestamp, authToken, artist, album, taglist, "set");
                //the webservice may respond OK even if not reaaly everything went fine
                if (response.Contains("OK")) {
                    return true;
                }
                else {
                    return false;
                }
            }
            catch (Exception) {
                return false;
            }
        }

        /// <summary>
        /// Sends one asynchronous GET for one of the seven tag slots and registers
        /// GetTagListTimeout with the same 30 s limit.
        /// </summary>
        private void getTagList(string xmlUrl, Tags tags, TagRequestState.TagType tagType) {

            WebRequest webRequest = WebRequest.Create(xmlUrl);
            TagRequestState requestState = new TagRequestState(webRequest, xmlUrl, tags, tagType);

            IAsyncResult requestHandle = webRequest.BeginGetResponse(new AsyncCallback(GetTagListCallback), requestState);
            ThreadPool.RegisterWaitForSingleObject(requestHandle.AsyncWaitHandle, new WaitOrTimerCallback(GetTagListTimeout), requestState, resubmitInit_ms, true);
        }

        /// <summary>
        /// Runs once per tag request on a pool thread; the state carries the shared Tags object and
        /// which of the seven slots to fill.
        /// </summary>
        private void GetTagListCallback(IAsyncResult result) {
            TagRequestState state = (TagRequestState)result.AsyncState;
            WebRequest request = state.Request;
            Tags tags = state.tags;
            TagRequestState.TagType tagType = state.tagType;

            List<Tag> tagList = new List<Tag>();

            try {
                WebResponse response = request.GetResponse();
                StreamReader readStream = new StreamReader(response.GetResponseStream());
                string serverResponse = readStream.ReadToEnd();

                response.Close();
                readStream.Close();
                tagList = parseTagList(serverResponse);
            }
            catch (Exception) {

            }
            finally {
                // The list is assigned even when the request failed (then empty), so the check
                // after it can still see every slot filled. Under the lock only the callback that
                // fills the last slot sees all seven.
                lock (tags) {
                    addTagList(tags, tagList, tagType);
                    checkAndFireTags(tags);
                }
            }
        }

        private void checkAndFireTags(Tags tags) {
            // All seven lists must be set, as the tags page hands each of them to the editors.
            if (tags.TopTagsAlbum != null && tags.TopTagsArtist != null && tags.TopTagsTrack != null &&
                tags.UserTagsArtist != null && tags.UserTagsAlbum != null && tags.UserTagsTrack != null &&
                tags.UserTagsAll != null) {
                // Raised on the pool thread of whichever callback fills the last slot, carrying
                // the same Tags object that was passed to BeginGetTags.
                this.tagsLoadedEvent(this, new TagsLoadedEventArgs(tags));
            }
        }

        /// <summary>
        /// Maps each request type to its property; a value that falls to default sets nothing, and
        /// that slot stays null for checkAndFireTags.
        /// </summary>
        private void addTagList(Tags tags, List<Tag> tagList, TagRequestState.TagType tagRequestType) {
            switch (tagRequestType) {
                case TagRequestState.TagType.TopTagsAlbum:
                    tags.TopTagsAlbum = tagList;
                    break;
                case TagRequestState.TagType.TopTagsArtist:
                    tags.TopTagsArtist = tagList;
                    break;
                case TagRequestState.TagType.TopTagsTrack:
                    tags.TopTagsTrack = tagList;
                    break;
                case TagRequestState.TagType.UserTagsAll:
                    tags.UserTagsAll = tagList;
                    break;
                case TagRequestState.TagType.UserTagsAlbum:
                    tags.UserTagsAlbum = tagList;
                    break;
                case TagRequestState.TagType.UserTagsArtist:
                    tags.UserTagsArtist = tagList;
                    break;
                case TagRequestState.TagType.UserTagsTrack:
                    tags.UserTagsTrack = tagList;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Fills the slot with an empty list; tagsLoadedEvent itself is raised only from
        /// GetTagListCallback.
        /// </summary>
        private void GetTagListTimeout(object state, bool timedOut) {
            if (timedOut) {
                Tags tags = ((TagRequestState)state).tags;
                addTagList(tags, new List<Tag>(), ((TagRequestState)state).tagType);
            }
        }

        #endregion

        # region Helper
        /// <summary>
        /// Hashes the string's bytes and returns 32 lowercase hex characters, two per byte.
        /// UTF8Encoding.Default resolves to Encoding.Default, but for ASCII input such as hex
        /// digests and timestamps the bytes are the same.
        /// </summary>
        public static string md5(string toMD5) {
            MD5CryptoServiceProvider myMD5 = new MD5CryptoServiceProvider();

            byte[] toHash = UTF8Encoding.Default.GetBytes(toMD5);
            toHash = myMD5.ComputeHash(toHash);

            StringBuilder sb = new StringBuilder();
            foreach (byte bHash in toHash) {
                sb.Append(bHash.ToString("x2").ToLower());
            }
            return sb.ToString();
        }
        #endregion

        /// <summary>
        /// Stops both timers and writes the cache, so plays that are still pending are reloaded by
        /// the constructor on the next start.
        /// </summary>
        internal void Dispose() {
            timer_connect.Stop();
            timer_submit.Stop();
            saveCachedSongs();
        } 
    }

    /// <summary>
    /// A Song plus the failure counter that timer_submit_tick checks to decide between resending
    /// and reconnecting.
    /// </summary>
    [Serializable]
    public class CachedSong:Song{     
        /// <summary>
        /// [NonSerialized] affects formatter-based serialization; XmlSerializer, which
        /// saveCachedSongs uses, reads and writes the public Failed_Submits property instead.
        /// </summary>
        [NonSerialized]        
        private int failed_submits;

        public int Failed_Submits {
            get { return failed_submits; }
            set { failed_submits = value; }
        }

        /// <summary>
        /// Copies every Song field listed here and starts the failure count at zero.
        /// </summary>
        public CachedSong(Song song) {
            this.Artist = song.Artist;
            this.Album = song.Album;
            this.Title = song.Title;
            this.Time = song.Time;
            this.PlayTime = song.PlayTime;
            this.StartPlaying = song.StartPlaying;
            this.Scrobbled = song.Scrobbled;
            failed_submits = 0;
        }

        /// <summary>
        /// The parameterless constructor XmlSerializer needs to rebuild entries when
        /// loadCachedSongs reads the cache file.
        /// </summary>
        public CachedSong() {
            failed_submits = 0;
        }
    }
}
