#!/usr/bin/env python3
"""Stand-in for the Last.fm services that NapsterScrobbler talks to, for a machine with no
network. An HTTP server on 127.0.0.1 that the program reaches as its http_proxy, so requests
arrive with the full Last.fm URL. It serves, computed from what it received:
  - the 1.2 handshake (post.audioscrobbler.com/?hs=true...), now-playing and submission POSTs;
  - the 1.0 tag feeds (artist, album and track toptags.xml; the user's tags.xml, artisttags.xml,
    albumtags.xml and tracktags.xml);
  - XML-RPC tagArtist, tagAlbum and tagTrack at ws.audioscrobbler.com/1.0/rw/xmlrpc.php.
A new handshake replaces the user's session. Each request handled writes one line to the log.

Usage: lastfm.py --port PORT --log FILE --account USER:PASSWORD [--account ...]"""
import argparse
import hashlib
import http.server
import threading
import uuid
import xmlrpc.client
from urllib.parse import parse_qs, unquote, urlsplit
from xml.sax.saxutils import escape

NOW_PLAYING_URL = "http://post.audioscrobbler.com/np_1.2"
SUBMISSION_URL = "http://post.audioscrobbler.com/protocol_1.2"


def md5(text):
    return hashlib.md5(text.encode("utf-8")).hexdigest()


class LastFM:
    def __init__(self, accounts, log):
        self.passwords = dict(accounts)
        self.sessions = {}          # session id -> user
        self.tags = {}              # (user, kind, item) -> [tag, ...]
        self.log_file = log
        self.lock = threading.RLock()

    def log(self, line):
        with self.lock, open(self.log_file, "a") as f:
            f.write(line + "\n")

    def authorised(self, user, timestamp, token):
        return user in self.passwords and token == md5(md5(self.passwords[user]) + timestamp)

    def handshake(self, q):
        user = q.get("u", "")
        if not self.authorised(user, q.get("t", ""), q.get("a", "")):
            return "handshake %s" % user, "BADAUTH\n"
        for sid in [s for s, u in self.sessions.items() if u == user]:
            del self.sessions[sid]
        sid = uuid.uuid4().hex
        self.sessions[sid] = user
        return "handshake %s" % user, "OK\n%s\n%s\n%s\n" % (sid, NOW_PLAYING_URL, SUBMISSION_URL)

    def now_playing(self, form):
        user = self.sessions.get(form.get("s"))
        what = "nowplaying %s: %s - %s" % (user, form.get("a"), form.get("t"))
        return what, "OK\n" if user else "BADSESSION\n"

    def submission(self, form):
        user = self.sessions.get(form.get("s"))
        what = "scrobble %s: %s - %s (%s s)" % (user, form.get("a[0]"), form.get("t[0]"), form.get("l[0]"))
        return what, "OK\n" if user else "BADSESSION\n"

    def tag(self, method, params):
        user, timestamp, token = params[:3]
        item = tuple(params[3:-2])
        tags = params[-2]
        what = "%s %s: %s %s" % (method, user, " - ".join(item), tags)
        if not self.authorised(user, timestamp, token):
            raise xmlrpc.client.Fault(1, "BADAUTH")
        # The program always sends mode "set", which replaces the user's tags on the item.
        self.tags[(user, method[3:].lower(), item)] = list(tags)
        return what, "OK"

    def tag_feed(self, parts, q):
        """parts: the path after /1.0/, split on '/'; returns (what, [(name, count)])."""
        counts = {}
        if parts[0] == "user":
            user, feed = parts[1], parts[2]
            kinds = {"artisttags.xml": ("artist", ("artist",)), "albumtags.xml": ("album", ("artist", "album")),
                     "tracktags.xml": ("track", ("artist", "track"))}
            for (u, kind, item), tags in self.tags.items():
                if u != user:
                    continue
                if feed == "tags.xml" or (feed in kinds and kind == kinds[feed][0]
                                          and item == tuple(q.get(k, "") for k in kinds[feed][1])):
                    for t in tags:
                        counts[t] = counts.get(t, 0) + 1
            what = "%s %s %s" % (feed, user, q)
        else:
            kind, item = parts[0], tuple(parts[1:-1])
            for (u, k, i), tags in self.tags.items():
                if k == kind and i == item:
                    for t in tags:
                        counts[t] = counts.get(t, 0) + 1
            what = "toptags %s %s" % (kind, " - ".join(item))
        return what, sorted(counts.items(), key=lambda c: (-c[1], c[0]))


def tag_xml(tags):
    body = "".join("<tag><name>%s</name><count>%d</count><url>http://www.last.fm/tag/%s</url></tag>"
                   % (escape(n), c, escape(n)) for n, c in tags)
    return '<?xml version="1.0" encoding="UTF-8"?><toptags>%s</toptags>' % body


class Handler(http.server.BaseHTTPRequestHandler):
    server_version = "LastFMStandIn"

    def answer(self, what, text, status=200, content_type="text/plain"):
        # An XML answer's summary is already in what; a plain one's is its first line.
        self.server.lastfm.log(what if content_type == "text/xml" else "%s -> %s" % (what, text.split("\n")[0]))
        data = text.encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", content_type + "; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_GET(self):
        url = urlsplit(self.path)
        q = {k: v[0] for k, v in parse_qs(url.query, keep_blank_values=True).items()}
        parts = [unquote(p) for p in url.path.split("/")[1:]]
        lastfm = self.server.lastfm
        with lastfm.lock:
            if q.get("hs") == "true":
                result = lastfm.handshake(q) + (200, "text/plain")
            elif len(parts) >= 3 and parts[0] == "1.0" and parts[-1].endswith(".xml"):
                what, tags = lastfm.tag_feed(parts[1:], q)
                result = "%s -> %d tags" % (what, len(tags)), tag_xml(tags), 200, "text/xml"
            else:
                result = "GET %s" % self.path, "FAILED not found\n", 404, "text/plain"
        self.answer(*result)

    def do_POST(self):
        url = urlsplit(self.path)
        body = self.rfile.read(int(self.headers.get("Content-Length", 0))).decode("utf-8")
        form = {k: v[0] for k, v in parse_qs(body, keep_blank_values=True).items()}
        lastfm = self.server.lastfm
        with lastfm.lock:
            if url.path == "/np_1.2":
                result = lastfm.now_playing(form) + (200, "text/plain")
            elif url.path == "/protocol_1.2":
                result = lastfm.submission(form) + (200, "text/plain")
            elif url.path == "/1.0/rw/xmlrpc.php":
                params, method = xmlrpc.client.loads(body)
                try:
                    what, text = lastfm.tag(method, params)
                    result = what + " -> " + text, xmlrpc.client.dumps((text,), methodresponse=True), 200, "text/xml"
                except xmlrpc.client.Fault as fault:
                    result = "%s %s -> %s" % (method, params[0], fault.faultString), \
                        xmlrpc.client.dumps(fault, methodresponse=True), 200, "text/xml"
            else:
                result = "POST %s" % self.path, "FAILED not found\n", 404, "text/plain"
        self.answer(*result)

    def log_message(self, format, *args):
        pass


def main():
    parser = argparse.ArgumentParser()
    parser.add_argument("--port", type=int, default=8780)
    parser.add_argument("--log", default="lastfm.log")
    parser.add_argument("--account", action="append", default=[])
    args = parser.parse_args()
    server = http.server.ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    open(args.log, "a").close()
    server.lastfm = LastFM([a.split(":", 1) for a in args.account], args.log)
    server.serve_forever()


if __name__ == "__main__":
    main()
