// Stand-in for Syncfusion.Pdf (Syncfusion's packages need a paid licence key, so they are not used here).
// Only the members com.galnotia.sw.core calls, handing the work on to PdfPig.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Parsing;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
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

                    PdfPage Page = (PdfPage)Part;
                    PdfPageBuilder PageBuilder = Builder.AddPage(Page.Size.Width, Page.Size.Height);
                    foreach (PdfGraphics.Text Text in Page.Graphics.Texts)
                    {
                        Color Color = Text.Brush.Color;
                        PageBuilder.SetTextAndFillColor(Color.R, Color.G, Color.B);
                        Standard14Font Font = (Standard14Font)Enum.Parse(typeof(Standard14Font), Text.Font.Family.ToString());
                        // Syncfusion measures from the page's top-left corner, PDF from its bottom-left: the point is the text's top
                        PdfPoint Baseline = new PdfPoint(Text.Point.X, Page.Size.Height - Text.Point.Y - Text.Font.Size);
                        PageBuilder.AddText(Text.Value, Text.Font.Size, Baseline, Builder.AddStandard14Font(Font));
                    }
                }

                byte[] Data = Builder.Build();
                Output.Write(Data, 0, Data.Length);
            }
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
    public class PdfLoadedDocument
    {
        internal UglyToad.PdfPig.PdfDocument Document { get; }

        public PdfLoadedDocument(byte[] Data) { Document = UglyToad.PdfPig.PdfDocument.Open(Data); }
    }
}

namespace Syncfusion.Pdf.Graphics
{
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
