// Shared by the iText, Aspose.Words and Syncfusion stand-ins (linked into each): lays text and images out on A4
// pages with PDFsharp, and gives PDFsharp the machine's fonts (Debian's fonts-dejavu-core, else any .ttf found).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace StandIn
{
    // One paragraph of text, or one picture.
    internal sealed class Block
    {
        public string Text = "";
        public byte[] Image;
    }

    internal sealed class MachineFonts : IFontResolver
    {
        static readonly object Gate = new object();
        static readonly Dictionary<string, byte[]> Cache = new Dictionary<string, byte[]>();

        // Sets the font resolver once per process (whichever stand-in comes first).
        public static void Ensure()
        {
            lock (Gate)
                if (GlobalFontSettings.FontResolver == null)
                    GlobalFontSettings.FontResolver = new MachineFonts();
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
        {
            bool mono = familyName.StartsWith("Courier", StringComparison.OrdinalIgnoreCase) || familyName.Contains("Mono");
            string face = (mono ? "DejaVuSansMono" : "DejaVuSans") + (bold && italic ? "-BoldOblique" : bold ? "-Bold" : italic ? "-Oblique" : "");
            return new FontResolverInfo(face);
        }

        public byte[] GetFont(string faceName)
        {
            lock (Gate)
            {
                if (!Cache.TryGetValue(faceName, out byte[] data))
                {
                    string path = "/usr/share/fonts/truetype/dejavu/" + faceName + ".ttf";
                    if (!File.Exists(path)) path = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";
                    if (!File.Exists(path))
                        path = Directory.Exists("/usr/share/fonts")
                            ? Directory.EnumerateFiles("/usr/share/fonts", "*.ttf", SearchOption.AllDirectories).OrderBy(f => f).FirstOrDefault()
                            : null;
                    if (path == null) throw new FileNotFoundException("No TrueType font under /usr/share/fonts (install fonts-dejavu-core).");
                    Cache[faceName] = data = File.ReadAllBytes(path);
                }
                return data;
            }
        }
    }

    internal static class PdfText
    {
        const double Margin = 56, FontSize = 10;

        // Lays the blocks out top to bottom on A4 pages; always at least one page.
        public static PdfDocument Render(IEnumerable<Block> blocks)
        {
            MachineFonts.Ensure();
            var doc = new PdfDocument();
            var font = new XFont("DejaVu Sans", FontSize);
            XGraphics g = null;
            double y = 0, width = 0, bottom = 0, line = 0;
            void NewPage()
            {
                g?.Dispose();
                PdfPage page = doc.AddPage();
                page.Width = XUnit.FromPoint(595);
                page.Height = XUnit.FromPoint(842);
                g = XGraphics.FromPdfPage(page);
                width = page.Width.Point - 2 * Margin;
                bottom = page.Height.Point - Margin;
                line = font.GetHeight();
                y = Margin;
            }
            NewPage();
            foreach (Block b in blocks)
            {
                if (b.Image != null)
                {
                    using XImage img = XImage.FromStream(new MemoryStream(b.Image));
                    double w = img.PointWidth, h = img.PointHeight;
                    double scale = Math.Min(1, Math.Min(width / w, (bottom - Margin) / h));
                    w *= scale; h *= scale;
                    if (y + h > bottom) NewPage();
                    g.DrawImage(img, Margin, y, w, h);
                    y += h + line / 2;
                    continue;
                }
                foreach (string l in Wrap(g, font, Clean(b.Text), width))
                {
                    if (y + line > bottom) NewPage();
                    if (l.Length > 0) g.DrawString(l, font, XBrushes.Black, Margin, y, XStringFormats.TopLeft);
                    y += line;
                }
            }
            g.Dispose();
            return doc;
        }

        static string Clean(string s)
        {
            s = s.Replace("\t", "    ");
            return new string(s.Where(c => !char.IsControl(c)).ToArray());
        }

        static IEnumerable<string> Wrap(XGraphics g, XFont font, string text, double width)
        {
            if (text.Length == 0) { yield return ""; yield break; }
            string cur = null;
            foreach (string word in text.Split(' '))
            {
                string next = cur == null ? word : cur + " " + word;
                if (g.MeasureString(next, font).Width <= width) { cur = next; continue; }
                if (cur != null) yield return cur;
                cur = word;
                while (cur.Length > 1 && g.MeasureString(cur, font).Width > width)
                {
                    int n = Math.Max(1, Math.Min(cur.Length - 1, (int)(cur.Length * width / g.MeasureString(cur, font).Width)));
                    while (n > 1 && g.MeasureString(cur.Substring(0, n), font).Width > width) n--;
                    yield return cur.Substring(0, n);
                    cur = cur.Substring(n);
                }
            }
            yield return cur;
        }
    }
}
