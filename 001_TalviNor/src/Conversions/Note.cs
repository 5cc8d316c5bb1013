/*
 * Holds one parsed note. The constructor creates empty Tags and Resources lists, so Tags.Count
 * works even when parsing fails.
 */
using System;
using System.Collections.Generic;

namespace TalviNor.Conversions
{
    public class Note
    {
        public string Title { get; set; }
        public string EnmlContent { get; set; }
        public List<string> Tags { get; set; }
        public System.DateTime Created { get; set; }
        public System.DateTime Updated { get; set; }
        public List<Resource> Resources { get; set; }

        public Note()
        {
            Tags = new List<string>();
            Resources = new List<Resource>();
        }
    }
}
