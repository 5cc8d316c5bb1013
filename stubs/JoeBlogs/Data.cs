// Stand-in for the JoeBlogs WordPress XML-RPC client library: the file to upload with
// wp.uploadFile (name, MIME type, content, overwrite flag).
namespace JoeBlogs
{
    public class Data
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public byte[] Bits { get; set; }
        public bool Overwrite { get; set; }
    }
}
