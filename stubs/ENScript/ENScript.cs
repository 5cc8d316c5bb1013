// A stand-in for Evernote's command-line exporter ENScript.exe (only the exportNotes command).
//
//   ENScript.exe exportNotes /q "notebook:\"NAME\" [created:STAMP|updated:STAMP]" /f "FILE" /d "DATABASE"
//
// writes an ENEX export (<en-export> of <note> elements) of notebook NAME's notes to FILE. With
// created:STAMP / updated:STAMP (yyyyMMddTHHmmss local time, or ...Z for UTC) only the notes
// created / updated at or after STAMP are kept. When no note matches, no file is written.
//
// DATABASE is the SQLite file the Evernote settings panel reads (NotebookExtractor):
//   items(uid INTEGER PRIMARY KEY, type INTEGER)          notebooks are items of type 5
//   attrs(uid, aid, seq, kind, data)                      data is column 4; a notebook's name is
//                                                          its row with aid 0; rows whose data is
//                                                          NOTEBOOK_STACK / LINKEDNOTEBOOK_BUSINESSID
//                                                          name attributes, their uid is the aid
// and, read only by this stand-in, the notes:
//   notes(uid INTEGER PRIMARY KEY, notebook INTEGER (items.uid), title TEXT, content TEXT (ENML),
//         created TEXT, updated TEXT (both yyyyMMddTHHmmssZ, UTC), tags TEXT (comma-separated))
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.Linq;

static class ENScript
{
    const string StampFormat = "yyyyMMddTHHmmss";

    static int Main(string[] args)
    {
        var opts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        for (int i = 1; i + 1 < args.Length; i += 2)
        {
            opts[args[i]] = args[i + 1];
        }

        string query, file, db;
        if (args.Length == 0 || !args[0].Equals("exportNotes", StringComparison.OrdinalIgnoreCase)
            || !opts.TryGetValue("/q", out query) || !opts.TryGetValue("/f", out file) || !opts.TryGetValue("/d", out db))
        {
            Console.Error.WriteLine("usage: ENScript exportNotes /q QUERY /f FILE /d DATABASE");
            return 1;
        }

        if (!File.Exists(db))
        {
            Console.Error.WriteLine("Database not found: " + db);
            return 2;
        }

        var notebook = Regex.Match(query, "notebook:\"([^\"]*)\"|notebook:(\\S+)", RegexOptions.IgnoreCase);
        var since = Regex.Match(query, @"(created|updated):(\d{8}T\d{6})(Z?)", RegexOptions.IgnoreCase);
        if (!notebook.Success)
        {
            Console.Error.WriteLine("Unsupported query: " + query);
            return 1;
        }

        string name = notebook.Groups[1].Success ? notebook.Groups[1].Value : notebook.Groups[2].Value;
        string field = null;
        DateTime sinceUtc = DateTime.MinValue;
        if (since.Success)
        {
            field = since.Groups[1].Value.ToLowerInvariant();
            var style = since.Groups[3].Value.Length > 0 ? DateTimeStyles.AssumeUniversal : DateTimeStyles.AssumeLocal;
            sinceUtc = DateTime.ParseExact(since.Groups[2].Value, StampFormat, CultureInfo.InvariantCulture, style).ToUniversalTime();
        }

        var export = new XElement("en-export",
            new XAttribute("export-date", DateTime.UtcNow.ToString(StampFormat) + "Z"),
            new XAttribute("application", "ENScript stand-in"),
            new XAttribute("version", "6.x"));
        int count = 0;

        using (var con = new SQLiteConnection("Data Source=" + db))
        {
            con.Open();
            using (var cmd = con.CreateCommand())
            {
                cmd.CommandText = "SELECT n.title, n.content, n.created, n.updated, n.tags FROM notes n " +
                    "JOIN items i ON i.uid = n.notebook AND i.type = 5 " +
                    "JOIN attrs a ON a.uid = i.uid AND a.aid = 0 " +
                    "WHERE replace(a.data, char(0), '') = @name COLLATE NOCASE ORDER BY n.uid";
                cmd.Parameters.AddWithValue("@name", name);
                using (var r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        string created = r.GetString(2), updated = r.IsDBNull(3) ? created : r.GetString(3);
                        if (field != null && ParseUtc(field == "created" ? created : updated) < sinceUtc)
                        {
                            continue;
                        }

                        var note = new XElement("note",
                            new XElement("title", r.GetString(0)),
                            new XElement("content", new XCData(r.IsDBNull(1) ? "" : r.GetString(1))),
                            new XElement("created", created),
                            new XElement("updated", updated));
                        foreach (var tag in (r.IsDBNull(4) ? "" : r.GetString(4)).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            note.Add(new XElement("tag", tag.Trim()));
                        }

                        note.Add(new XElement("note-attributes"));
                        export.Add(note);
                        count++;
                    }
                }
            }
        }

        if (count == 0)
        {
            // Like Evernote's exporter, nothing matched means no file is written.
            Console.WriteLine("No notes found for query: " + query);
            return 0;
        }

        new XDocument(new XDeclaration("1.0", "UTF-8", null),
            new XDocumentType("en-export", null, "http://xml.evernote.com/pub/evernote-export3.dtd", null),
            export).Save(file);
        Console.WriteLine("Exported {0} note(s) of notebook \"{1}\" to {2}", count, name, file);
        return 0;
    }

    static DateTime ParseUtc(string stamp)
    {
        return DateTime.ParseExact(stamp.TrimEnd('Z'), StampFormat, CultureInfo.InvariantCulture,
            DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
    }
}
