using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace TalviNor
{
	class SafeXmlParser
	{
		/// <summary>
		/// Токенизатор xml файла может отбрасывать коды html специальных символов
		/// например &nbsp;
		/// Коды таких символов преобразуем в юникодные числовые коды
		/// </summary>
		public static XElement SafeParse(string text)
		{
			// Parses once as is; only on an XmlException are named entities rewritten and the
			// parse retried once.
			bool needHtmlCoding = false;
			XElement element = null;

			try
			{
				element = ParseXml(text);
			}
			catch (System.Xml.XmlException ex)
			{
				Utils.Logger.Error("SafeXmlParser.SafeParse: {0}", ex.ToString());
				Utils.Logger.Error("SafeXmlParser.SafeParse: failed enex fragment: {0}", GetTextFragment(text, ex.LineNumber, ex.LinePosition));
				needHtmlCoding = true;
			}

			if (needHtmlCoding)
			{
				Utils.Logger.Trace("SafeXmlParser.SafeParse: try html encode the text");
				text = EntityToUnicode(text);

				try
				{
					element = ParseXml(text);
				}
				catch (System.Xml.XmlException ex2)
				{
					Utils.Logger.Error("SafeXmlParser.SafeParse: 2nd attempt: {0}", ex2.ToString());
					Utils.Logger.Error("SafeXmlParser.SafeParse: 2nd attempt: failed enex fragment: {0}", GetTextFragment(text, ex2.LineNumber, ex2.LinePosition));
					// A second failure is rethrown to the caller after logging.
					throw;
				}
			}

			return element;
		}

		/// <summary>
		/// Parses the text without resolving external resources
		/// </summary>
		private static XElement ParseXml(string text)
		{
			XmlReaderSettings settings = new XmlReaderSettings
			{
				DtdProcessing = DtdProcessing.Parse,
				XmlResolver = null,
				IgnoreWhitespace = true
			};

			using (XmlReader reader = XmlReader.Create(new StringReader(text), settings))
			{
				return XElement.Load(reader, LoadOptions.None);
			}
		}

		/// <summary>
		/// Заменяет именованные html коды символов на числовые коды
		/// </summary>
		private static string EntityToUnicode(string html)
		{
			Dictionary<string, string> _escapeCodes = new Dictionary<string, string>();
			// Matches lowercase names of 2 to 6 letters, e.g. "&nbsp;" becomes "&#160;". XML's own
			// entities such as "&amp;" decode to one character too and are rewritten the same way,
			// which keeps their meaning.
			Regex reg = new Regex("(&[a-z]{2,6};)");
			foreach (Match match in reg.Matches(html))
			{
				if (!_escapeCodes.ContainsKey(match.Value))
				{
					string decoded = WebUtility.HtmlDecode(match.Value);
					// Names that do not decode to a single character are left untouched.
					if (decoded.Length == 1)
					{
						_escapeCodes.Add(match.Value, "&#" + Convert.ToInt32(decoded[0]) + ";");
					}
				}
			}

			foreach (KeyValuePair<string, string> kv in _escapeCodes)
			{
				html = html.Replace(kv.Key, kv.Value);
			}

			return html;
		}

		/// <summary>
		/// Get specified lines with line number from text
		/// </summary>
		/// <param name="input">Text</param>
		/// <param name="lineNum">Center line number</param>
		/// <param name="column">Column. Not used.</param>
		/// <returns>Lines</returns>
		private static string GetTextFragment(string input, int lineNum, int column)
		{
			string result = string.Empty;

			try
			{
				int maxLineLength = 500;
				int fragmentRange = 20;

				// With lineNum 30 the fragment covers lines 10 to 50; each line is cut to 500
				// characters.
				int beginLine = lineNum - fragmentRange;
				if (beginLine < 1)
				{
					beginLine = 1;
				}

				int endLine = lineNum + fragmentRange;
				

				using (StringReader rd = new StringReader(input))
				{
					string line;
					int i = 0;
					while ((line = rd.ReadLine()) != null)
					{
						i++;
						if (i >= beginLine)
						{
							if (i > endLine)
							{
								break;
							}

							if (line.Length > maxLineLength)
							{
								// too long line truncation
								line = line.Substring(0, maxLineLength);
							}

							result += line + Environment.NewLine;
						}
					}
				}
			}
			catch (Exception exc)
			{
				Utils.Logger.Error("SafeXmlParser.GetTextFragment: {0}", exc.ToString());
				throw;
			}

			return result;
		}
	}
}
