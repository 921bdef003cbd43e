/*
 * Produces PDF byte arrays with Syncfusion.Pdf, either by merging several PDFs into one document
 * or by drawing a line of text on a new A4 page. Each public method works on a Task.Run thread
 * pool task, saves the document into a MemoryStream and returns those bytes. Any exception is
 * caught and returned as null.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.IO;

namespace com.galnotia.sw.core.system.io.document
{
    public class Pdf : BaseClass
    {
        /// <summary>
        /// Appends the inputs in list order; an input that fails to load is skipped silently. For
        /// example, with three inputs where the second is corrupt, the result holds only the pages
        /// of the first and third.
        /// </summary>
        public static async Task<byte[]> ConcatPdfsAsync(List<byte[]> Pdfs)
        {
            return await Task.Run(() =>
            {
                try
                {
                    // A null or empty list throws so that the outer catch returns null.
                    if ((Pdfs == null) || (Pdfs?.Count < 1)) throw new Exception("No input parameter(s) submitted");

                    using (Syncfusion.Pdf.PdfDocument doc = new Syncfusion.Pdf.PdfDocument())
                    {
                        foreach (var pdf in Pdfs)
                        {
                            try
                            {
                                doc.Append(new Syncfusion.Pdf.Parsing.PdfLoadedDocument(pdf));
                            }
                            catch { }
                        }

                        byte[] rc = null;

                        using (var s = new MemoryStream())
                        {
                            doc.Save(s);
                            rc = s.ToArray();
                            // The bytes are copied out of the stream before Close(true) releases
                            // the document.
                            doc.Close(true);
                        }

                        return rc;
                    }
                }
                catch (Exception)
                {
                    return null;
                }
                finally
                {
                }

            });
        }

        /// <summary>
        /// Returns a one-page A4 PDF with Text drawn in black 20-point Helvetica at offset (10, 10)
        /// from the page's top-left corner.
        /// </summary>
        public static async Task<byte[]> CreateEmptyPdfAsync(String Text)
        {
            return await Task.Run(() =>
            {
                try
                {
                    using (Syncfusion.Pdf.PdfDocument doc = new Syncfusion.Pdf.PdfDocument())
                    {
                        // The page size is set before Pages.Add so that the new page is created as
                        // A4.
                        doc.PageSettings.Size = Syncfusion.Pdf.PdfPageSize.A4;

                        Syncfusion.Pdf.PdfPage page = doc.Pages.Add();
                        Syncfusion.Pdf.Graphics.PdfGraphics graphics = page.Graphics;
                        Syncfusion.Pdf.Graphics.PdfFont font = new Syncfusion.Pdf.Graphics.PdfStandardFont(Syncfusion.Pdf.Graphics.PdfFontFamily.Helvetica, 20);
                        graphics.DrawString(Text, font, Syncfusion.Pdf.Graphics.PdfBrushes.Black, new System.Drawing.PointF(10, 10));

                        byte[] rc = null;

                        using (var stream = new MemoryStream())
                        {
                            doc.Save(stream);
                            rc = stream.ToArray();
                            doc.Close(true);
                        }

                        font = null;
                        graphics = null;
                        page = null;
                        return rc;
                    }
                }
                catch (Exception)
                {
                    return null;
                }
                finally
                {
                }

            });

        }
        private static async Task<byte[]> AnyToPdfAsync(byte[] DataByte)
        {
            return await Task.Run(() =>
            {
                try
                {
                    return (byte[])null;
                }
                catch (Exception)
                {
                    return null;
                }
                finally
                {
                }

            });
        }
    }
}
