/*
 * Resource holds whitespace-free base64 data, and ResourceAttributes holds a source URL and a file
 * name.
 */
namespace TalviNor.Conversions
{
    public class Resource
    {
        public string Base64EncodedData { get; set; }
    }

    internal class ResourceAttributes
    {
        public string SourceUrl { get; set; }
        public string FileName { get; set; }
    }
}
