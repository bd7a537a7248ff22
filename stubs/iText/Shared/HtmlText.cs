// Shared by the iText and Aspose.Words stand-ins (linked into both): the readable text of an HTML page as
// paragraphs (and its pictures, when asked), read with HtmlAgilityPack.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using HtmlAgilityPack;

namespace StandIn
{
    internal static class HtmlText
    {
        static readonly HashSet<string> BlockTags = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "p", "div", "tr", "li", "h1", "h2", "h3", "h4", "h5", "h6", "table", "pre", "blockquote", "hr", "ul", "ol",
            "dl", "dt", "dd", "section", "article", "header", "footer", "address", "center", "caption", "body", "title"
        };
        static readonly HashSet<string> Hidden = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "script", "style", "head", "noscript", "template", "object"
        };

        // image gets an <img> src and returns the picture's bytes, or null to leave it out; null skips all pictures.
        public static List<Block> Parse(string html, Func<string, byte[]> image)
        {
            var doc = new HtmlDocument();
            doc.LoadHtml(html);
            var blocks = new List<Block>();
            var cur = new StringBuilder();
            void Flush(bool force, bool pre)
            {
                string t = pre ? cur.ToString().TrimEnd() : cur.ToString().Trim();
                if (t.Length > 0 || force) blocks.Add(new Block { Text = t });
                cur.Clear();
            }
            void Walk(HtmlNode n, bool pre)
            {
                if (n.NodeType == HtmlNodeType.Comment) return;
                if (n.NodeType == HtmlNodeType.Text)
                {
                    string text = HtmlEntity.DeEntitize(((HtmlTextNode)n).Text);
                    if (pre)
                    {
                        string[] lines = text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
                        for (int i = 0; i < lines.Length; i++)
                        {
                            if (i > 0) Flush(true, true);
                            cur.Append(lines[i]);
                        }
                        return;
                    }
                    text = Regex.Replace(text, @"\s+", " ");
                    if (cur.Length == 0 || cur[cur.Length - 1] == ' ') text = text.TrimStart();
                    cur.Append(text);
                    return;
                }
                string name = n.Name;
                if (n.NodeType == HtmlNodeType.Element)
                {
                    if (Hidden.Contains(name)) return;
                    if (name == "br") { Flush(true, pre); return; }
                    if (name == "img")
                    {
                        byte[] data = image == null ? null : image(n.GetAttributeValue("src", ""));
                        if (data != null) { Flush(false, pre); blocks.Add(new Block { Image = data }); }
                        return;
                    }
                    if ((name == "td" || name == "th") && cur.Length > 0) cur.Append("  ");
                }
                bool block = BlockTags.Contains(name);
                bool inner = pre || name == "pre" || name == "textarea";
                if (block) Flush(false, pre);
                foreach (HtmlNode c in n.ChildNodes) Walk(c, inner);
                if (block) Flush(false, inner);
            }
            Walk(doc.DocumentNode, false);
            Flush(false, false);
            return blocks;
        }
    }
}
