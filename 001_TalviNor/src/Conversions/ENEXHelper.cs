/*
 * Converts an ENEX export file into one HTML file saved next to it. The whole file is read, every
 * note element is cut out as its own XML string, and each string is parsed again into a Note. Each
 * Note is then rendered to an HTML fragment, and the fragments are joined with <hr> separators.
 * Parse failures are logged and give empty values rather than exceptions. A note that cannot be
 * parsed still yields a fragment built from its default values. ENML content is parsed a third
 * time on its own, with en-media elements dropped, and then re-indented through an XmlDocument
 * round trip.
 */
using Utils.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Xml;
using System.IO;

namespace TalviNor.Conversions
{
    public class ENEXHelper
    {
        /// <summary>
        /// Reads the whole file into memory and returns the path of the HTML it writes.
        /// Path.ChangeExtension turns "backup.enex" into "backup.html", and File.WriteAllText
        /// overwrites any file already there. File I/O exceptions are not caught here.
        /// </summary>
        public static string ConvertWholeENEXtoWholeHTML(string enexFileName)
        {
            Utils.Logger.Trace("ENEXHelper.ConvertWholeENEXtoWholeHTML begin");

            string htmlFileName = string.Empty;            

            string wholeEnex = File.ReadAllText(enexFileName);

            Utils.Logger.Trace("ENEXHelper.ConvertWholeENEXtoWholeHTML: whole enex size: {0}", wholeEnex.Length);

            string wholeHtml = ConvertWholeENEXTextToWholeHTMLText(wholeEnex);

            Utils.Logger.Trace("ENEXHelper.ConvertWholeENEXtoWholeHTML: whole html size: {0}", wholeHtml.Length);

            htmlFileName = Path.ChangeExtension(enexFileName, ".html");

            File.WriteAllText(htmlFileName, wholeHtml);

            Utils.Logger.Trace("ENEXHelper.ConvertWholeENEXtoWholeHTML end");

            return htmlFileName;
        }

        /// <summary>
        /// Every note's HTML is followed by "&lt;hr&gt;", including the last one, so two notes give
        /// "A&lt;hr&gt;B&lt;hr&gt;". When no notes are found, or the text does not parse, the
        /// result is the empty string.
        /// </summary>
        internal static string ConvertWholeENEXTextToWholeHTMLText(string enexText)
        {
            Utils.Logger.Trace("ENEXHelper.ConvertENEXtoHTML begin");

            string wholeHtml = string.Empty;

            var noteTexts = SplitWholeEnexTextToNoteTexts(enexText);

            var htmls = NotesToHtmls(noteTexts);

            foreach (var noteHtml in htmls)
            {
                wholeHtml += noteHtml;
                wholeHtml += "<hr>";
            }

            Utils.Logger.Trace("ENEXHelper.ConvertENEXtoHTML: result size is {0}", wholeHtml.Length);
            Utils.Logger.Trace("ENEXHelper.ConvertENEXtoHTML end");

            return wholeHtml;
        }

        /// <summary>
        /// Descendants finds note elements at any depth, not only direct children of the root. Each
        /// one is serialized back to text because CreateNoteFromNoteText parses from a string. A
        /// null result from SafeParse is treated as failure and gives an empty list.
        /// </summary>
        internal static List<string> SplitWholeEnexTextToNoteTexts(string enexText)
        {
            Utils.Logger.Trace("ENEXHelper.SplitWholeEnexToNotes begin");

            XElement safelyParsedXelement = SafeXmlParser.SafeParse(enexText);

            List<string> noteTexts = new List<string>();

            if (safelyParsedXelement != null)
            {
                noteTexts = new List<string>(
                    from enexportNode in safelyParsedXelement.Descendants("note") select enexportNode.ToString()
                );

                Utils.Logger.Trace("ENEXHelper.SplitWholeEnexToNotes note count: {0}", noteTexts.Count);
            }
            else
            {
                Utils.Logger.Error("ENEXHelper.SplitWholeEnexTextToNoteTexts: can't parse enexText");
            }

            Utils.Logger.Trace("ENEXHelper.SplitWholeEnexToNotes end");

            return noteTexts;
        }

        /// <summary>
        /// Works in two passes: all notes are built first, then rendered. The output has one HTML
        /// string per input text, in the same order.
        /// </summary>
        internal static List<string> NotesToHtmls(List<string> noteTexts)
        {
            Utils.Logger.Trace("ENEXHelper.NotesToHtmls begin");

            List<string> htmls = new List<string>();

            List<Note> notes = new List<Note>();
            foreach (var noteText in noteTexts)
            {
                notes.Add(CreateNoteFromNoteText(noteText));
            }

            Utils.Logger.Trace("ENEXHelper.NotesToHtmls created {0} notes from note texts", notes.Count);

            foreach (var note in notes)
            {
                htmls.Add(ConvertNoteToHtmlText(note));
            }

            Utils.Logger.Trace("ENEXHelper.NotesToHtmls created {0} htmls from notes", htmls.Count);

            Utils.Logger.Trace("ENEXHelper.NotesToHtmls end");

            return htmls;
        }

        /// <summary>
        /// When the text does not parse, the returned Note keeps its constructor defaults: null
        /// Title and EnmlContent, DateTime.MinValue dates, and empty Tags and Resources lists.
        /// </summary>
        internal static Note CreateNoteFromNoteText(String noteText)
        {
            Note note = new Note();

            XElement safelyParsedXelement = SafeXmlParser.SafeParse(noteText);

            if (safelyParsedXelement != null)
            {
                note.Title = GetXmlProperty(safelyParsedXelement, "title");
                // The content element's Value is the ENML markup as plain text, which
                // ConvertENMLtoHTML parses again later.
                note.EnmlContent = GetXmlProperty(safelyParsedXelement, "content");

                note.Created = ConvertStringToDateTime(GetXmlProperty(safelyParsedXelement, "created"));
                note.Updated = ConvertStringToDateTime(GetXmlProperty(safelyParsedXelement, "updated"));

                note.Tags = GetTags(safelyParsedXelement);

                note.Resources = GetResources(safelyParsedXelement);
            }
            else
            {
                Utils.Logger.Error("ENEXHelper.CreateNoteFromNoteText: xelement is null.");
            }

            return note;
        }

        /// <summary>
        /// Returns DateTime.MinValue for null, empty or unparsable input, and ConvertNoteToHtmlText
        /// treats that value as "no date". ParseExact needs exactly eight date digits, a literal T,
        /// six time digits and a literal Z. Any other shape throws, and the exception is logged
        /// here.
        /// </summary>
        private static DateTime ConvertStringToDateTime(string dateString)
        {
            DateTime resultTime = DateTime.MinValue;

            try
            {
                if (!string.IsNullOrEmpty(dateString))
                {
                    resultTime = DateTime.ParseExact(dateString, "yyyyMMddTHHmmssZ", System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            catch (Exception ex)
            {
                Utils.Logger.Error("ENEXHelper.ConvertStringToDateTime: can't convert text to DateTime");
                Utils.Logger.Error("ENEXHelper.ConvertStringToDateTime: {0}", ex.ToString());
            }

            return resultTime;
        }

        private static List<Resource> GetResources(XElement safelyParsedXelement)
        {
            List<Resource> resources = new List<Resource>();

            // Matches resource elements at any depth, and each one is serialized and parsed again
            // by GetResource.
            var resourceXes = safelyParsedXelement.Descendants("resource");

            if (resourceXes.Count() > 0)
            {
                foreach (var resourceX in resourceXes)
                {
                    string resourceText = resourceX.ToString();

                    if (!string.IsNullOrEmpty(resourceText))
                    {
                        Resource resource = GetResource(resourceText);
                        resources.Add(resource);
                    }
                }
            }

            return resources;
        }

        /// <summary>
        /// Takes the text of the single data element as the base64 payload. Zero or several data
        /// elements leave Base64EncodedData null and log the count.
        /// </summary>
        private static Resource GetResource(string resourceText)
        {
            Resource resource = new Resource();

            XElement resourceXelement = SafeXmlParser.SafeParse(resourceText);

            var dataXes = resourceXelement.Descendants("data");
            if (dataXes.Count() == 1)
            {
                var data = dataXes.ElementAt(0).Value;

                // Base64 text in the export can be wrapped over several lines, so spaces, tabs, CR
                // and LF are all removed to leave one unbroken string.
                data = data.Trim();
                data = data.Replace(" ", string.Empty);
                data = System.Text.RegularExpressions.Regex.Replace(data, @"\t|\n|\r", "");

                resource.Base64EncodedData = data;
            }
            else
            {
                Utils.Logger.Error("ENEXHelper.GetResource: props count is {0}", dataXes.Count());
            }

            return resource;
        }

        /// <summary>
        /// Collects the text of every tag element at any depth, in document order, keeping
        /// duplicates.
        /// </summary>
        private static List<string> GetTags(XElement safelyParsedXelement)
        {
            List<string> tags = new List<string>();

            var tagXes = safelyParsedXelement.Descendants("tag");

            if (tagXes.Count() > 0)
            {
                foreach (XElement tagX in tagXes)
                {
                    tags.Add(tagX.Value);
                }
            }

            return tags;
        }

        /// <summary>
        /// Needs exactly one matching element at any depth. Zero matches, or two (for example two
        /// title elements), both give the empty string and a warning.
        /// </summary>
        private static string GetXmlProperty(XElement safelyParsedXelement, string propName)
        {
            string result = string.Empty;

            var props = safelyParsedXelement.Descendants(propName);

            if (props.Count() == 1)
            {
                XElement propXelement = props.ElementAt(0);

                if (propXelement != null)
                {
                    result = propXelement.Value;
                }
                else
                {
                    Utils.Logger.Warn("ENEXHelper.GetXmlProperty: xelement is null");
                }
            }
            else
            {
                Utils.Logger.Warn("ENEXHelper.GetXmlProperty: props count of {0} is {1}", propName, props.Count());
            }

            return result;
        }

        /// <summary>
        /// Builds an outer div that holds an h1 title, a metadata table and a content div. The
        /// whole fragment then goes through FormatHTML for indentation.
        /// </summary>
        internal static string ConvertNoteToHtmlText(Note note)
        {
            string result = string.Empty;

            result += @"<div>" + Environment.NewLine;

            result += string.Format(@"<h1>{0}</h1>", note.Title) + Environment.NewLine;

            result += @"<div>" + Environment.NewLine;
            
            result += @"<table bgcolor=""#D4DDE5"" border=""0"">" + Environment.NewLine;

            // DateTime.MinValue is the "missing" sentinel from ConvertStringToDateTime, so the row
            // is left out rather than showing that date.
            if (note.Created != DateTime.MinValue)
            {
                // A {0} placeholder formats the DateTime with the current culture's default
                // pattern.
                result += string.Format(@"<tr><td><b>Created:</b></td><td><i>{0}</i></td></tr>", note.Created) + Environment.NewLine;
            }

            if (note.Updated != DateTime.MinValue)
            {
                result += string.Format(@"<tr><td><b>Updated:</b></td><td><i>{0}</i></td></tr>", note.Updated) + Environment.NewLine;
            }

            if (note.Tags.Count > 0)
            {
                // Tags are joined with ", ", so ["a","b"] renders as "a, b". The row is skipped
                // when the list is empty.
                result += string.Format(@"<tr><td><b>Tags:</b></td><td><i>{0}</i></td></tr>", String.Join(", ", note.Tags.ToArray())) + Environment.NewLine;
            }

            result += @"</table>" + Environment.NewLine;

            result += @"</div>" + Environment.NewLine;
            
            result += @"<br />" + Environment.NewLine;            
            
            result += Environment.NewLine;

            result += @"<div>" + Environment.NewLine;
            // ConvertENMLtoHTML returns "" when the ENML does not parse, which leaves this div
            // empty.
            result += ConvertENMLtoHTML(note.EnmlContent) + Environment.NewLine;
            result += @"</div>" + Environment.NewLine;

            result += @"</div>" + Environment.NewLine;

            // FormatHTML needs a single root element, and the outer div provides it. If loading
            // fails, the unindented string is returned as it is.
            result = FormatHTML(result);

            return result;
        }

        /// <summary>
        /// Rebuilds the parsed ENML under a span root, keeps the original root's attributes, and
        /// removes en-media elements. Unparsable ENML is logged and gives "".
        /// </summary>
        internal static string ConvertENMLtoHTML(string enml)
        {
            string resultText = string.Empty;
            XElement htmlParent = null;

            XElement enmlParent =  SafeXmlParser.SafeParse(enml);
            if (enmlParent != null)
            {
                XElement htmlRootElement = new XElement("span");

                foreach (var attribute in enmlParent.Attributes())
                {
                    htmlRootElement.SetAttributeValue(attribute.Name, attribute.Value);
                }

                var elementsToFilter = new List<XElement>();

                // Elements are collected first and removed afterwards, because removing them while
                // the recursive walk enumerates Nodes() would change the collections being
                // enumerated.
                DetectXElementsToFilter(enmlParent, elementsToFilter);

                // remove collected elementsToFilter:
                foreach (var element in elementsToFilter)
                {
                    element.Remove();
                }

                foreach (var node in enmlParent.Nodes())
                {
                    // In LINQ to XML, adding a node that already has a parent adds a copy, so
                    // enmlParent keeps its own children.
                    htmlRootElement.Add(node);
                }

                // The XElement copy constructor makes a deep copy of the span and its content.
                htmlParent = new XElement(htmlRootElement);
            }
            else
            {
                Utils.Logger.Error("ENEXHelper.ConvertENMLtoHTML: can't parse enml: {0}", enml);
            }

            if (htmlParent != null)
            {
                resultText = htmlParent.ToString();
                resultText = FormatHTML(resultText);
            }

            return resultText;
        }

        /// <summary>
        /// Walks the tree depth first and appends each en-media element it finds. The children of
        /// an en-media element are not visited, because the whole subtree goes with it.
        /// </summary>
        private static void DetectXElementsToFilter(XElement xelement, List<XElement> elementsToFilter)
        {
            if (xelement.Name == "en-media")
            {
                elementsToFilter.Add(xelement);
            }
            else
            {
                foreach (var node in xelement.Nodes()) // default node type is System.Xml.Linq.XText
                {
                    if (node is XElement)
                    {
                        var nodeElement = node as XElement;

                        DetectXElementsToFilter(nodeElement, elementsToFilter);
                    }
                }
            }
        }

        /// <summary>
        /// Re-indents well-formed XML by loading it into an XmlDocument and writing it through an
        /// indenting XmlTextWriter into memory. The original string is returned if any step throws.
        /// </summary>
        private static string FormatHTML(string xml)
        {
            string result = xml;

            try
            {
                using (var mStream = new MemoryStream())
                {
                    using (XmlTextWriter writer = new XmlTextWriter(mStream, Encoding.Unicode))
                    {
                        XmlDocument prettyDoc = new XmlDocument();

                        try
                        {
                            // LoadXml throws XmlException for input that is not well-formed or has
                            // more than one root. That exception is caught below and the input is
                            // kept.
                            prettyDoc.LoadXml(xml);

                            writer.Formatting = System.Xml.Formatting.Indented;

                            // Write the XML into a formatting XmlTextWriter
                            prettyDoc.WriteContentTo(writer);
                            // The writer buffers its output, so it must be flushed before the
                            // stream is rewound and read. Otherwise the stream could be read
                            // short.
                            writer.Flush();
                            mStream.Flush();

                            // Have to rewind the MemoryStream in order to read
                            // its contents.
                            mStream.Position = 0;

                            // Read MemoryStream contents into a StreamReader.
                            StreamReader sReader = new StreamReader(mStream);

                            // Extract the text from the StreamReader.
                            string formattedXML = sReader.ReadToEnd();

                            result = formattedXML;
                        }
                        catch (XmlException xmlEx)
                        {
                            Utils.Logger.Warn("ENEXHelper.FormatHTML: can't format: {0}", xmlEx.ToString());
                        }

                        writer.Close();
                    }

                    mStream.Close();
                }
            }
            catch (Exception ex)
            {
                Utils.Logger.Warn("ENEXHelper.FormatHTML: exception: {0}", ex.ToString());
            }

            return result;
        }
    }
}
