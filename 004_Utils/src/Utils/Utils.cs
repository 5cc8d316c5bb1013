/*
 * Collects general text, URL, file and hashing helpers that share no state; every member except
 * WrapHtml, IsUrl and IsTruncatedUrl is static. URL handling comes in several independent
 * variants: WrapHtml turns space-separated words that IsUrl accepts into anchors, while the
 * GetUrls family pulls URL strings out of text by splitting, by prefix or by regular expression.
 * Each of these variants has its own rule for where a URL ends. Other helpers match a key pattern
 * against a key/value list, delete files by name fragment, strip utm_ tracking parameters, check
 * for a single link, normalize paths for comparison, hash to MD5 hex and test letter case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.Web;
using System.IO.Compression;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;

namespace Utils
{
    public class Utils
    {
        /// <summary>
        /// 指定された文字列内のURLパターンをリンクに置き換えたHTMLを作成。
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public string WrapHtml(string source)
        {
            // 空白で一度分割し、URL判定する
            string[] words = source.Split(' ');
            // Only single spaces split the text, so words joined by tabs or newlines are tested as
            // one piece; runs of spaces yield empty words, which Join turns back into the same
            // spaces.
            for (int i = 0; i < words.Length; i++)
            {
                // URLリンクであるか簡易判定する
                if (IsUrl(words[i]))
                {
                    // URLリンクであれば<a>タグでHTML化する
                    words[i] = string.Format(@"<a href=""{0}"">{0}</a>", HttpUtility.HtmlEncode(words[i]));
                }
            }
            return string.Join(" ", words);
        }

        /// <summary>
        /// 引数文字列がURLを含むかどうか判定する
        /// </summary>
        /// <param name="testString">判定文字列</param>
        /// <returns>true=含む　false=含まない</returns>
        public bool IsUrl(string testString)
        {
            if ((testString.StartsWith("http") ||
                 (testString.Contains('.') && testString.Contains('/')))
                && !testString.Contains("...") && !testString.Contains("…"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Checks for an url that was not shown in tweetbot view yet. It should end with '...'
        /// </summary>
        /// <param name="testString"></param>
        /// <returns></returns>
        public bool IsTruncatedUrl(string testString)
        {
            if ((testString.StartsWith("http") ||
                 (testString.Contains('.') && testString.Contains('/'))) 
                && (testString.EndsWith("...") || testString.EndsWith("…"))) // ellipsis, only in Swiftkey!
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 指定された文字列内のURLを取得する
        /// </summary>
        /// <param name="rawString"></param>
        /// <returns></returns>
        public static List<string> GetUrls_obs1(string rawString)
        {
            List<string> items = new List<string>();

            // The bracket after :// is a character class, so it takes any run of word characters,
            // plus signs, question marks and dots; the optional tail then takes the listed path
            // characters.
            Regex regex = new Regex(@"(http|ftp|https)://([\w+?\.\w+])+([a-zA-Z0-9\~\!\@\#\$\%\^\&\*\(\)_\-\=\+\\\/\?\.\:\;\'\,]*)?", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            foreach (Match match in regex.Matches(rawString))
            {
                // Every semicolon is removed from each match, not just trailing ones.
                items.Add(match.Value.Replace(";",String.Empty));
            }
            return items;
        }

        /// <summary>
        /// This method doesn't work well now
        /// </summary>
        /// <param name="rawString"></param>
        /// <returns></returns>
        public static List<string> GetUrls_obs2_incorrect(string rawString)
        {
            List<string> items = new List<string>();

            items.AddRange(GetUrlsByPrefix(rawString, "http://"));
            items.AddRange(GetUrlsByPrefix(rawString, "https://"));
            
            return items;
        }

        /// <summary>
        ///  This method works well
        /// </summary>
        /// <param name="rawString"></param>
        /// <returns></returns>
        public static List<string> GetUrls_obs3_ok(string rawString)
        {
            List<string> result = new List<string>();
            Regex regex = new Regex(@"\b(?:https?://|www\.)\S+\b", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            foreach (Match match in regex.Matches(rawString))
            {
                result.Add(match.Value);
            }
            return result;
        }

        public static List<string> GetUrls(string text)
        {
            List<string> result = new List<string>();
            // Tokens are split on tab, newline and space only, so punctuation and carriage returns
            // stay attached, and the prefix test is case-sensitive.
            var urls = text.Split("\t\n ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)
                .Where(s => s.StartsWith("http://") || s.StartsWith("www.") || s.StartsWith("https://"));
            foreach (string url in urls)
            {
                result.Add(url);
            }
            return result;
        }

        public static List<string> GetUrls_obs5_incorrect(string str)
        {
            // Captures the href value of each anchor, in single or double quotes; the anchor text
            // group is matched but not returned.
            string pattern = @"<a.*?href=[""'](?<url>.*?)[""'].*?>(?<name>.*?)</a>";
            MatchCollection matches = Regex.Matches(str, pattern, RegexOptions.IgnoreCase);
            string[] urls = new string[matches.Count];
            int index = 0;
            foreach (Match match in matches)
            {
                urls[index] = match.Groups["url"].Value;
                index++;
            }
            return urls.ToList();
        }

        public static List<string> GetUrls_obs7_slow(string text)
        {
            string[] words = text.Replace(" ", ",").Replace("http://", "").Replace("www.", "").Replace("ftp://", "")
                .Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            List<string> result = new List<string>();
            foreach (string word in words)
            {
                if (isValidUrl(word))
                {
                    result.Add(word);
                }
            }
            return result;
        }

        private static bool isValidUrl(string url)
        {
            // The pattern needs a host with a dot and a two- or three-letter suffix, then an
            // optional port and path, and a last character that is not a dot, comma, parenthesis
            // or whitespace.
            string pattern = @"^[a-zA-Z0-9\-\.]+\.[a-zA-Z]{2,3}(:[a-zA-Z0-9]*)?/?([a-zA-Z0-9\-\._\?\,\'/\\\+&amp;%\$#\=~])*[^\.\,\)\(\s]$";
            Regex regex = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.Compiled);
            return regex.IsMatch(url);
        }

        public static List<string> GetUrls_obs6_superslow(string text)
        {
            List<string> result = new List<string>();
            Regex regex = new Regex(@"(?<URL>((?<=\s)|^)((?<Scheme>[A-Za-z]{3,9})[:][/][/])?([A-Za-z0-9-]+[.])+[A-Za-z]{2,4}(?(Scheme)|[/])(((?:[\+~%\/.\w-_]*[/]?)?\??#?(?:[\w=]*))?)*((?=\s)|$))", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            foreach (Match match in regex.Matches(text))
            {
                result.Add(match.Value.Trim());
            }
            return result;
        }

        private static List<string> GetUrlsByPrefix(string input, string pattern)
        {
            List<string> result = new List<string>();
            // Regex.Split cuts the text at every occurrence of the prefix, which is read as a
            // regular expression and ignores case, so each part after the first starts where a URL
            // body begins.
            string[] parts = Regex.Split(input, pattern, RegexOptions.IgnoreCase);
            for (int p = 0; p < parts.Length; p++)
            {
                if (p > 0)
                {
                    Match match = Regex.Match(parts[p], @"^(?<url>[a-zA-Z0-9/?=&.]+)", RegexOptions.Singleline);
                    if (match.Success) result.Add(string.Format("{0}{1}", pattern, match.Groups["url"].Value));
                }
            }
            return result;
        }

        /// <summary>
        /// Returns one list for each position of list1 where list2's keys match the following
        /// entries in order, each list holding list1's pairs. Example: keys A,B,A,C against A,IG
        /// give [A,B] from position 0 and [A,C] from position 2; position 1 fails on key B and
        /// position 3 on length. An empty list2 matches nowhere, so the result is empty.
        /// </summary>
        public static List<List<KeyValuePair<string, string>>> GetIntersectionByKey(
          List<KeyValuePair<string, string>> list1, List<KeyValuePair<string, string>> list2)
        {
            List<List<KeyValuePair<string, string>>> result = new List<List<KeyValuePair<string, string>>>();
            for (int i = 0; i < list1.Count; i++)
            {
                List<KeyValuePair<string, string>> r = list1.GetRange(i, list1.Count - i);
                List<KeyValuePair<string, string>> result1 = GetIntersectionByKey2(r, list2);
                if (result1 != null && result1.Count > 0)
                {
                    result.Add(result1);
                }
            }
            return result;
        }

        private static List<KeyValuePair<string, string>> GetIntersectionByKey2(
          List<KeyValuePair<string, string>> list1, List<KeyValuePair<string, string>> list2)
        {
            List<KeyValuePair<string, string>> result = new List<KeyValuePair<string, string>>();
            // A list2 longer than the remaining suffix cannot match, so an empty list is returned.
            if (list2.Count <= list1.Count)
            {
                for (int i = 0; i < list2.Count; i++)
                {
                    // The key IG in list2 matches any key in list1, while IG in list1 has no
                    // special meaning. The first mismatch clears the partial result, so a window
                    // matches fully or not at all.
                    if (list1[i].Key == list2[i].Key || list2[i].Key == "IG")
                    {
                        KeyValuePair<string, string> p = list1[i];
                        result.Add(new KeyValuePair<string, string>(p.Key, p.Value));
                    }
                    else
                    {
                        result.Clear();
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Deletes all files from directory. Each file should contain nameWithouExtension in its name to be deleted
        /// </summary>
        /// <param name="directory"></param>
        /// <param name="nameWithouExtension"></param>
        public static void DeleteFilesByNameWithoutExtension(string directory, string nameWithouExtension)
        {
            // Only the folder's own files are scanned, not its subfolders, and the name test is a
            // case-sensitive substring match. So data removes data.dat and data.idx, and also
            // database.db; an empty fragment matches every file.
            var datFiles = Directory.GetFiles(directory);
            foreach (var datFile in datFiles)
            {
                if (Path.GetFileName(datFile).Contains(nameWithouExtension))
                {
                    File.Delete(datFile);
                }
            }
        }

        /// <summary>
        /// Deletes all files from directory that begin with the same as fileWithExtension
        /// </summary>
        /// <param name="directory"></param>
        /// <param name="fileWithExtension"></param>
        public static void DeleteFilesByNameWithoutExtension2(string directory, string fileWithExtension)
        {
            var datFiles = Directory.GetFiles(directory);
            // The stem of fileWithExtension is matched as a case-sensitive prefix: report.txt
            // removes report.txt, report.bak and report2.log, but not old_report.txt.
            string nameWithouExtension = Path.GetFileNameWithoutExtension(fileWithExtension);
            foreach (var datFile in datFiles)
            {
                if (Path.GetFileName(datFile).StartsWith(nameWithouExtension))
                {
                    File.Delete(datFile);
                }
            }
        }

        /// <summary>
        /// Deletes all files from the directory of fileWithExtension whose name contains its name without extension
        /// </summary>
        /// <param name="fileWithExtension"></param>
        public static void DeleteFilesByNameWithoutExtension3(string fileWithExtension)
        {
            // The folder comes from the file's own path, and the file itself is deleted too since
            // its name contains its stem. A bare file name gives an empty folder path, which
            // Directory.GetFiles rejects.
            var datFiles = Directory.GetFiles(Path.GetDirectoryName(fileWithExtension));
            string nameWithouExtension = Path.GetFileNameWithoutExtension(fileWithExtension);
            foreach (var datFile in datFiles)
            {
                if (Path.GetFileName(datFile).Contains(nameWithouExtension))
                {
                    File.Delete(datFile);
                }
            }
        }

        /// <summary>
        /// Remove the query parameters from the twitter url
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string CleanUrl(string url)
        {
            string cleanUrl = String.Empty;
            // Each call reparses the URL, so the five utm_ keys are removed one at a time and
            // other parameters are kept.
            cleanUrl = RemoveQueryStringByKey(url, "utm_campaign");
            cleanUrl = RemoveQueryStringByKey(cleanUrl, "utm_medium");
            cleanUrl = RemoveQueryStringByKey(cleanUrl, "utm_source");
            cleanUrl = RemoveQueryStringByKey(cleanUrl, "utm_term");
            cleanUrl = RemoveQueryStringByKey(cleanUrl, "utm_content");
            return cleanUrl;
        }

        static string RemoveQueryStringByKey(string url, string key)
        {
            // The Uri constructor throws UriFormatException for relative or malformed input.
            var uri = new Uri(url);

            // this gets all the query string key value pairs as a collection
            var newQueryString = HttpUtility.ParseQueryString(uri.Query);

            // this removes the key if it exists
            newQueryString.Remove(key);

            // this gets the page path from root without QueryString
            string pagePathWithoutQueryString = uri.GetLeftPart(UriPartial.Path);

            return newQueryString.Count > 0
                ? String.Format("{0}?{1}", pagePathWithoutQueryString, newQueryString)
                : pagePathWithoutQueryString;
        }

        /// <summary>
        /// Return true if the text contains only url - not text and url
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static bool HasSingleLink(string text)
        {
            bool singleLink = false;
            bool hasHttpPattern = HasSinglePattern(text, "http:");
            bool hasHttpsPattern = HasSinglePattern(text, "https:");
            if (hasHttpPattern && !hasHttpsPattern || (!hasHttpPattern)&&hasHttpsPattern)
            {
                singleLink = true;
            }
            return singleLink;
        }

        private static bool HasSinglePattern(string text, string pattern)
        {
            bool singleLink = false;
            // Finds the first occurrence and checks that the text after it holds no second one;
            // text without the pattern gives false.
            int position = text.IndexOf(pattern);
            if (position != -1)
            {
                text = text.Substring(position + pattern.Length);
                if (!text.Contains(pattern))
                {
                    singleLink = true;
                }
            }
            return singleLink;
        }

        public static string NormalizePath(string path)
        {
            return Path.GetFullPath(new Uri(path).LocalPath)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                .ToUpperInvariant();
        }

        /// <summary>
        /// http://msdn.microsoft.com/en-us/library/system.security.cryptography.md5.aspx
        /// </summary>
        /// <param name="md5Hash"></param>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string GetMd5Hash(MD5 md5Hash, string input)
        {

            // Convert the input string to a byte array and compute the hash.
            byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));

            // Create a new Stringbuilder to collect the bytes
            // and create a string.
            StringBuilder sBuilder = new StringBuilder();

            // Loop through each byte of the hashed data 
            // and format each one as a hexadecimal string.
            for (int i = 0; i < data.Length; i++)
            {
                // x2 gives two lowercase, zero-padded hex digits per byte, so 0x0A becomes 0a and
                // an MD5 result is always 32 characters.
                sBuilder.Append(data[i].ToString("x2"));
            }

            // Return the hexadecimal string.
            return sBuilder.ToString();
        }

        public static bool IsAllUpper(string input)
        {
            // Non-letters are ignored and any letter that is not uppercase fails, including
            // letters that have no case. An empty or letter-free string returns true, and null
            // throws.
            for (int i = 0; i < input.Length; i++)
            {
                if (Char.IsLetter(input[i]) && !Char.IsUpper(input[i]))
                    return false;
            }
            return true;
        }

        public static bool IsAllLower(string input)
        {
            // Mirror of IsAllUpper: non-letters are skipped, any letter that is not lowercase
            // fails, and empty input returns true.
            for (int i = 0; i < input.Length; i++)
            {
                if (Char.IsLetter(input[i]) && !Char.IsLower(input[i]))
                    return false;
            }
            return true;
        }
        public static bool IsAllLettersUppercased(string input)
        {
            // Unlike IsAllUpper, this fails only on lowercase letters, so letters without case
            // pass, and null or empty input returns false. ABC-1 gives true in both methods, while
            // an empty string gives true there and false here.
            if (!String.IsNullOrEmpty(input))
            {
                for (int i = 0; i < input.Length; i++)
                {
                    if (Char.IsLetter(input[i]))
                    {
                        if (Char.IsLower(input[i]))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // Skip non-letters
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }
        public static bool IsAllLettersLowercased(string input)
        {
            // Mirror of IsAllLettersUppercased: only uppercase letters fail, and null or empty
            // input returns false.
            if (!String.IsNullOrEmpty(input))
            {
                for (int i = 0; i < input.Length; i++)
                {
                    if (Char.IsLetter(input[i]))
                    {
                        if (Char.IsUpper(input[i]))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // Skip non-letters
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Checks if the word starts with a capital letter.It doesn't mind if all its letters are uppercased or not.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static bool StartsFromUpper(string input)
        {
            // Only the first character is checked, so 1abc returns false; an empty string throws
            // InvalidOperationException.
            if (input.Length > 0)
            {
                return Char.IsUpper(input[0]);
            }
            throw new InvalidOperationException();
        }
    }
}
