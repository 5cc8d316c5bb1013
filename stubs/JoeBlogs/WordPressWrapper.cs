// Stand-in for the JoeBlogs WordPress XML-RPC client library: the wrapper with the calls this
// product makes (wp.uploadFile, wp.newPost), sent as real XML-RPC requests over HTTP(S).
namespace JoeBlogs
{
    using System;
    using System.Collections;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Xml.Linq;

    public class WordPressWrapper : IDisposable
    {
        private readonly string url;
        private readonly string username;
        private readonly string password;
        private readonly int blogId;

        public WordPressWrapper(string url, string username, string password)
            : this(url, username, password, 1)
        {
        }

        public WordPressWrapper(string url, string username, string password, int blogId)
        {
            this.url = url;
            this.username = username;
            this.password = password;
            this.blogId = blogId;
        }

        /// <summary>wp.uploadFile; returns the URL the server gives the stored file.</summary>
        public string UploadFile(Data data)
        {
            var file = new Hashtable
            {
                { "name", data.Name },
                { "type", data.Type },
                { "bits", data.Bits ?? new byte[0] },
                { "overwrite", data.Overwrite }
            };
            var result = Call("wp.uploadFile", blogId, username, password, file) as Hashtable;
            return result != null && result.ContainsKey("url") ? Convert.ToString(result["url"]) : null;
        }

        /// <summary>wp.newPost; returns the id of the new post.</summary>
        public int NewPost(Post post, bool publish)
        {
            var content = new Hashtable
            {
                { "post_type", "post" },
                { "post_status", publish ? "publish" : "draft" },
                { "post_title", post.Title ?? string.Empty },
                { "post_content", post.Body ?? string.Empty }
            };
            var result = Call("wp.newPost", blogId, username, password, content);
            return Convert.ToInt32(result, CultureInfo.InvariantCulture);
        }

        public void Dispose()
        {
        }

        private object Call(string method, params object[] args)
        {
            var request = new XDocument(
                new XElement("methodCall",
                    new XElement("methodName", method),
                    new XElement("params", args.Select(a => new XElement("param", ToValue(a))))));
            var body = Encoding.UTF8.GetBytes(request.Declaration + request.ToString(SaveOptions.DisableFormatting));

            var http = (HttpWebRequest)WebRequest.Create(url);
            http.Method = "POST";
            http.ContentType = "text/xml";
            http.UserAgent = "JoeBlogs";
            http.ContentLength = body.Length;
            using (var stream = http.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }

            string text;
            using (var response = http.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                text = reader.ReadToEnd();
            }

            var root = XDocument.Parse(text).Root;
            var fault = root.Element("fault");
            if (fault != null)
            {
                var info = FromValue(fault.Element("value")) as Hashtable;
                throw new XmlRpcFaultException(
                    Convert.ToInt32(info?["faultCode"] ?? 0, CultureInfo.InvariantCulture),
                    Convert.ToString(info?["faultString"]));
            }
            return FromValue(root.Element("params").Element("param").Element("value"));
        }

        private static XElement ToValue(object o)
        {
            XElement inner;
            if (o is string s) inner = new XElement("string", s);
            else if (o is int i) inner = new XElement("int", i.ToString(CultureInfo.InvariantCulture));
            else if (o is bool b) inner = new XElement("boolean", b ? "1" : "0");
            else if (o is byte[] bytes) inner = new XElement("base64", Convert.ToBase64String(bytes));
            else if (o is Hashtable h)
                inner = new XElement("struct", h.Keys.Cast<object>().Select(k =>
                    new XElement("member", new XElement("name", k.ToString()), ToValue(h[k]))));
            else inner = new XElement("string", Convert.ToString(o, CultureInfo.InvariantCulture));
            return new XElement("value", inner);
        }

        private static object FromValue(XElement value)
        {
            var inner = value.Elements().FirstOrDefault();
            if (inner == null) return value.Value;
            switch (inner.Name.LocalName)
            {
                case "int":
                case "i4":
                    return int.Parse(inner.Value.Trim(), CultureInfo.InvariantCulture);
                case "boolean":
                    return inner.Value.Trim() == "1";
                case "double":
                    return double.Parse(inner.Value.Trim(), CultureInfo.InvariantCulture);
                case "base64":
                    return Convert.FromBase64String(inner.Value.Trim());
                case "struct":
                    var h = new Hashtable();
                    foreach (var m in inner.Elements("member"))
                        h[m.Element("name").Value] = FromValue(m.Element("value"));
                    return h;
                case "array":
                    return inner.Element("data").Elements("value").Select(FromValue).ToArray();
                default:
                    return inner.Value;
            }
        }
    }

    public class XmlRpcFaultException : Exception
    {
        public int FaultCode { get; }

        public XmlRpcFaultException(int faultCode, string faultString)
            : base(faultString)
        {
            FaultCode = faultCode;
        }
    }
}
