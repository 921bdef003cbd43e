/*
 * Round-trip tests for the zip and PDF helpers that check the output with PdfPig, a separate
 * reader, instead of only the helpers' own code. Zip data is compared byte for byte and in order;
 * PDFs are checked for page count, page size, text and where the text sits.
 */
using com.galnotia.sw.core.system.io.compression;
using com.galnotia.sw.core.system.io.document;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using UglyToad.PdfPig;
using Xunit;

namespace com.galnotia.sw.core.tests
{
    public class ZipPdfTests
    {
        [Fact]
        public async Task ZipThenUnzipGivesItemsBack()
        {
            // A nested path and bytes 0 and 255 check that folder names and non-text data survive
            // unchanged.
            var Items = new List<ZipItem>() { new ZipItem() { FileName = "a.txt", Data = Encoding.UTF8.GetBytes("alpha") }, new ZipItem() { FileName = "dir/b.bin", Data = new byte[] { 0, 1, 2, 255 } } };

            byte[] Zipped = await Zip.ZipAsync(Items, "items.zip");
            List<ZipItem> Unzipped = await Zip.UnzipAsync(Zipped);

            Assert.Equal(new[] { "a.txt", "dir/b.bin" }, Unzipped.Select(x => x.FileName));
            Assert.Equal(Items.Select(x => x.Data), Unzipped.Select(x => x.Data));
            // Bytes that are not a zip archive are expected to give null.
            Assert.Null(await Zip.UnzipAsync(Encoding.UTF8.GetBytes("no zip here")));
        }

        [Fact]
        public async Task PdfCreateAndConcat()
        {
            byte[] First = await Pdf.CreateEmptyPdfAsync("some text");
            using (PdfDocument Document = PdfDocument.Open(First))
            {
                Assert.Equal(1, Document.NumberOfPages);
                // 595 by 842 points is A4; a precision of 0 compares after rounding to whole
                // points.
                Assert.Equal(595, Document.GetPage(1).Width, 0);
                Assert.Equal(842, Document.GetPage(1).Height, 0);
                Assert.Equal("some text", string.Join(" ", Document.GetPage(1).GetWords().Select(x => x.Text)));
                // PDF y grows upward, so a top edge above 802 places the first letter within 40
                // points of the top of the page.
                Assert.True(Document.GetPage(1).Letters[0].BoundingBox.Top > 842 - 40);
            }

            using (PdfDocument Document = PdfDocument.Open(await Pdf.CreateEmptyPdfAsync("Grüße aus Zürich, café")))
            {
                Assert.Equal("Grüße aus Zürich, café", Document.GetPage(1).Text);
            }

            // The invalid middle entry is expected to be skipped, leaving two pages in input
            // order.
            byte[] Joined = await Pdf.ConcatPdfsAsync(new List<byte[]>() { First, Encoding.UTF8.GetBytes("no pdf"), await Pdf.CreateEmptyPdfAsync("second page") });
            using (PdfDocument Document = PdfDocument.Open(Joined))
            {
                Assert.Equal(new[] { "some text", "second page" }, Document.GetPages().Select(x => string.Join(" ", x.GetWords().Select(w => w.Text))));
            }

            // An empty input list is expected to give null.
            Assert.Null(await Pdf.ConcatPdfsAsync(new List<byte[]>()));
        }
    }
}
