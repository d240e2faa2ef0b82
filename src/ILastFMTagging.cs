using CookComputing.XmlRpc;

namespace NapsterScrobbler
{
    /// <summary>
    /// Last.fm's XML-RPC tagging service. Each call authenticates like the handshake and sets the
    /// user's tags on one artist, album or track; mode "set" replaces the tags already there.
    /// </summary>
    [XmlRpcUrl("http://ws.audioscrobbler.com/1.0/rw/xmlrpc.php")]
    public interface ILastFMTagging
    {
        [XmlRpcMethod("tagArtist")]
        string tagArtist(string user, string timestamp, string authToken, string artist, string[] tags, string mode);

        [XmlRpcMethod("tagAlbum")]
        string tagAlbum(string user, string timestamp, string authToken, string artist, string album, string[] tags, string mode);

        [XmlRpcMethod("tagTrack")]
        string tagTrack(string user, string timestamp, string authToken, string artist, string track, string[] tags, string mode);
    }
}
