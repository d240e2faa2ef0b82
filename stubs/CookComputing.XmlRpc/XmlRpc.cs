// Stand-in for the CookComputing.XmlRpc client library, which no package registry here serves.
// It holds only what NapsterScrobbler calls: XmlRpcProxyGen.Create<T>() and the attributes that
// bind an interface to its URL and its methods to XML-RPC method names. The proxy really posts an
// XML-RPC methodCall through WebRequest and returns the string of the methodResponse; a fault or a
// failed request throws.
using System;
using System.IO;
using System.Net;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Xml;

namespace CookComputing.XmlRpc
{
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class)]
    public class XmlRpcUrlAttribute : Attribute
    {
        public string Uri;

        public XmlRpcUrlAttribute(string uri)
        {
            Uri = uri;
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class XmlRpcMethodAttribute : Attribute
    {
        public string Method;

        public XmlRpcMethodAttribute(string method)
        {
            Method = method;
        }
    }

    public static class XmlRpcProxyGen
    {
        public static T Create<T>()
        {
            return (T)new XmlRpcProxy(typeof(T)).GetTransparentProxy();
        }

        private class XmlRpcProxy : RealProxy
        {
            private readonly string url;

            public XmlRpcProxy(Type type) : base(type)
            {
                url = ((XmlRpcUrlAttribute)Attribute.GetCustomAttribute(type, typeof(XmlRpcUrlAttribute))).Uri;
            }

            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                try
                {
                    XmlRpcMethodAttribute method = (XmlRpcMethodAttribute)Attribute.GetCustomAttribute(call.MethodBase, typeof(XmlRpcMethodAttribute));
                    string name = method != null ? method.Method : call.MethodName;
                    return new ReturnMessage(Post(name, call.Args), null, 0, call.LogicalCallContext, call);
                }
                catch (Exception ex)
                {
                    return new ReturnMessage(ex, call);
                }
            }

            private string Post(string methodName, object[] args)
            {
                MemoryStream body = new MemoryStream();
                using (XmlWriter w = XmlWriter.Create(body, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
                {
                    w.WriteStartElement("methodCall");
                    w.WriteElementString("methodName", methodName);
                    w.WriteStartElement("params");
                    foreach (object arg in args)
                    {
                        w.WriteStartElement("param");
                        WriteValue(w, arg);
                        w.WriteEndElement();
                    }
                    w.WriteEndElement();
                    w.WriteEndElement();
                }
                byte[] bytes = body.ToArray();

                WebRequest request = WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "text/xml";
                request.ContentLength = bytes.Length;
                using (Stream s = request.GetRequestStream())
                {
                    s.Write(bytes, 0, bytes.Length);
                }
                XmlDocument response = new XmlDocument();
                using (WebResponse r = request.GetResponse())
                {
                    response.Load(r.GetResponseStream());
                }
                XmlNode fault = response.SelectSingleNode("/methodResponse/fault");
                if (fault != null)
                {
                    // In this stub a fault becomes a plain Exception holding the fault's text,
                    // while the library throws XmlRpcFaultException with separate fault code and
                    // fault string.
                    throw new Exception(fault.InnerText);
                }
                // This stub returns the value's text as a string whatever the declared return
                // type, while the library converts the response to that type.
                return response.SelectSingleNode("/methodResponse/params/param/value").InnerText;
            }

            private static void WriteValue(XmlWriter w, object value)
            {
                w.WriteStartElement("value");
                if (value is string[])
                {
                    w.WriteStartElement("array");
                    w.WriteStartElement("data");
                    foreach (string s in (string[])value)
                    {
                        WriteValue(w, s);
                    }
                    w.WriteEndElement();
                    w.WriteEndElement();
                }
                else
                {
                    // Every argument that is not a string array is cast to string, so this stub
                    // can send only strings and string arrays; the library also writes ints,
                    // booleans, structs and other XML-RPC types.
                    w.WriteElementString("string", (string)value);
                }
                w.WriteEndElement();
            }
        }
    }
}
