using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;

namespace Utils
{
    public class XmlUtils
    {
        public static List<string> GetKeywords(string fileName, string sectionName)
        {
            List<string> result = new List<string>();
            XmlDocument doc = new XmlDocument();
            // A null resolver stops the loading of external DTDs and entities referenced by the
            // file.
            doc.XmlResolver = null;
            doc.Load(fileName);

            // Matches elements by qualified name anywhere in the document, case-sensitive, in
            // document order. InnerText joins all descendant text, and no match gives an empty
            // list.
            XmlNodeList nl = doc.GetElementsByTagName(sectionName);
            if (nl.Count > 0)
            {
                foreach (XmlNode n in nl)
                {
                    result.Add(n.InnerText);
                }
            }
            else
            {
                // do nothing
            }
            return result;
        }

        /// <summary>
        /// Reads file as XML doc and returns the inner text of the first matched tagname in it.
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="tagname"></param>
        /// <returns></returns>
        public static string GetNodeText(string filename, string tagname)
        {
            var doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(filename);

            XmlNodeList nl = doc.GetElementsByTagName(tagname);
            string result = string.Empty;
            if (nl.Count > 0)
            {
                // Only the first match counts; no match gives an empty string.
                result = nl[0].InnerText;
            }
            return result;
        }

        /// <summary>
        /// Sets tag value in the XML file. If tag doesn't exist it tries to create it inside the first <meta> tag.
        /// If <meta> tag doesn't exist it creates a new tag at the root level.
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="tagname"></param>
        /// <param name="value"></param>
        public static void SetNodeText(string filename, string tagname, string value)
        {
            var doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(filename);

            XmlNodeList nl = doc.GetElementsByTagName(tagname);
            if (nl.Count > 0)
            {
                // Only the first matching element is changed. Otherwise the new element is
                // appended as the last child of the first <meta> anywhere in the document, or else
                // of the root.
                nl[0].InnerText = value;
            }
            else
            {
                XmlElement metaElement = (XmlElement)doc.GetElementsByTagName("meta")[0];

                if (metaElement!=null)
                {
                    XmlElement xe = (XmlElement)metaElement.AppendChild(doc.CreateElement(tagname));
                    xe.InnerText = value;
                }
                else
                {
                    XmlElement xe = (XmlElement)doc.DocumentElement.AppendChild(doc.CreateElement(tagname));
                    xe.InnerText = value;
                }
            }
            // The file is overwritten in place.
            doc.Save(filename);
        }
    }
}
