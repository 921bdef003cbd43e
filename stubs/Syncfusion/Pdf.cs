// Stand-in for Syncfusion.Pdf (Syncfusion's packages need a paid licence key, so they are not used here).
// Only the members com.galnotia.sw.core calls, handing the work on to PdfPig.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Parsing;
using UglyToad.PdfPig.Writer;

namespace Syncfusion.Pdf
{
    public static class PdfPageSize
    {
        public static readonly SizeF A4 = new SizeF(595f, 842f);
    }

    public class PdfPageSettings
    {
        public SizeF Size { get; set; } = PdfPageSize.A4;
    }

    public class PdfPage
    {
        public PdfGraphics Graphics { get; } = new PdfGraphics();
        internal SizeF Size { get; set; }
    }

    public class PdfPageCollection
    {
        private readonly PdfDocument _Document;

        internal PdfPageCollection(PdfDocument Document) { _Document = Document; }

        public PdfPage Add()
        {
            PdfPage Page = new PdfPage() { Size = _Document.PageSettings.Size };
            _Document.Parts.Add(Page);
            return Page;
        }
    }

    public class PdfDocument : IDisposable
    {
        // Pages in order: a PdfPage drawn here, or a PdfLoadedDocument whose pages are copied
        internal readonly List<object> Parts = new List<object>();

        public PdfDocument() { Pages = new PdfPageCollection(this); }

        public PdfPageSettings PageSettings { get; } = new PdfPageSettings();

        public PdfPageCollection Pages { get; }

        public void Append(PdfLoadedDocument Document) { Parts.Add(Document); }

        public void Save(Stream Output)
        {
            using (PdfDocumentBuilder Builder = new PdfDocumentBuilder())
            {
                foreach (object Part in Parts)
                {
                    if (Part is PdfLoadedDocument Loaded)
                    {
                        for (int i = 1; i <= Loaded.Document.NumberOfPages; i++) Builder.AddPage(Loaded.Document, i);
                        continue;
                    }

                    using (UglyToad.PdfPig.PdfDocument Drawn = UglyToad.PdfPig.PdfDocument.Open(Draw((PdfPage)Part))) Builder.AddPage(Drawn, 1);
                }

                byte[] Data = Builder.Build();
                Output.Write(Data, 0, Data.Length);
            }
        }

        // PdfPig's builder writes its standard fonts with /StandardEncoding, which holds no accented letters: a drawn page is
        // written here as a one-page PDF whose fonts use /WinAnsiEncoding, the text as code page 1252 bytes
        private static byte[] Draw(PdfPage Page)
        {
            Encoding Ansi = Encoding.GetEncoding(1252, EncoderFallback.ExceptionFallback, DecoderFallback.ExceptionFallback);
            List<string> Objects = new List<string>() { "<< /Type /Catalog /Pages 2 0 R >>", "<< /Type /Pages /Kids [3 0 R] /Count 1 >>", null, null };
            StringBuilder Content = new StringBuilder(), Fonts = new StringBuilder();
            for (int i = 0; i < Page.Graphics.Texts.Count; i++)
            {
                PdfGraphics.Text Text = Page.Graphics.Texts[i];
                Color Color = Text.Brush.Color;
                // Syncfusion measures from the page's top-left corner, PDF from its bottom-left: the point is the text's top
                Content.AppendFormat(CultureInfo.InvariantCulture, "BT /F{0} {1} Tf {2} {3} {4} rg {5} {6} Td (", i, Text.Font.Size,
                    Color.R / 255f, Color.G / 255f, Color.B / 255f, Text.Point.X, Page.Size.Height - Text.Point.Y - Text.Font.Size);
                foreach (char Character in Text.Value) Content.Append("()\\".IndexOf(Character) < 0 ? "" : "\\").Append(Character);
                Content.Append(") Tj ET\n");
                Fonts.Append($"/F{i} {Objects.Count + 1} 0 R ");
                Objects.Add($"<< /Type /Font /Subtype /Type1 /BaseFont /{Text.Font.Family} /Encoding /WinAnsiEncoding >>");
            }
            Objects[2] = string.Format(CultureInfo.InvariantCulture, "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {0} {1}] /Resources << /Font << {2}>> >> /Contents 4 0 R >>",
                Page.Size.Width, Page.Size.Height, Fonts);
            Objects[3] = $"<< /Length {Content.Length} >>\nstream\n{Content}endstream";

            // Code page 1252 has one byte a character, so the offsets are the string's lengths
            StringBuilder File = new StringBuilder("%PDF-1.4\n");
            List<int> Offsets = new List<int>();
            for (int i = 0; i < Objects.Count; i++)
            {
                Offsets.Add(File.Length);
                File.Append($"{i + 1} 0 obj\n{Objects[i]}\nendobj\n");
            }
            int Xref = File.Length;
            File.Append($"xref\n0 {Objects.Count + 1}\n0000000000 65535 f \n");
            foreach (int Offset in Offsets) File.Append($"{Offset:D10} 00000 n \n");
            File.Append($"trailer\n<< /Size {Objects.Count + 1} /Root 1 0 R >>\nstartxref\n{Xref}\n%%EOF\n");
            return Ansi.GetBytes(File.ToString());
        }

        public void Close(bool Completely) { Dispose(); }

        public void Dispose()
        {
            foreach (object Part in Parts) (Part as PdfLoadedDocument)?.Document.Dispose();
            Parts.Clear();
        }
    }
}

namespace Syncfusion.Pdf.Parsing
{
    /// <summary>
    /// Has no Close here, unlike Syncfusion's PdfLoadedDocument; its PdfPig document is disposed
    /// only by the PdfDocument it was appended to.
    /// </summary>
    public class PdfLoadedDocument
    {
        internal UglyToad.PdfPig.PdfDocument Document { get; }

        public PdfLoadedDocument(byte[] Data) { Document = UglyToad.PdfPig.PdfDocument.Open(Data); }
    }
}

namespace Syncfusion.Pdf.Graphics
{
    /// <summary>
    /// Holds Helvetica alone in this stub, while Syncfusion's PdfFontFamily also offers Courier,
    /// TimesRoman, Symbol and ZapfDingbats.
    /// </summary>
    public enum PdfFontFamily { Helvetica }

    public abstract class PdfFont
    {
        public PdfFontFamily Family { get; protected set; }
        public float Size { get; protected set; }
    }

    public class PdfStandardFont : PdfFont
    {
        public PdfStandardFont(PdfFontFamily Family, float Size) { this.Family = Family; this.Size = Size; }
    }

    public class PdfBrush
    {
        public Color Color { get; }

        public PdfBrush(Color Color) { this.Color = Color; }
    }

    public static class PdfBrushes
    {
        public static PdfBrush Black { get { return new PdfBrush(Color.Black); } }
    }

    public class PdfGraphics
    {
        internal class Text
        {
            public string Value; public PdfFont Font; public PdfBrush Brush; public PointF Point;
        }

        internal readonly List<Text> Texts = new List<Text>();

        public void DrawString(string Value, PdfFont Font, PdfBrush Brush, PointF Point)
        {
            Texts.Add(new Text() { Value = Value, Font = Font, Brush = Brush, Point = Point });
        }
    }
}
