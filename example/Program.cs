using com.galnotia.sw.core.system.io;
using com.galnotia.sw.core.system.io.compression;
using com.galnotia.sw.core.system.io.document;
using com.galnotia.sw.core.system.security.cryptography;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace com.galnotia.sw.core.example
{
    /// <summary>
    /// Makes a PDF of the text given on the command line, zips it, stores the zip on local disk, reads it back and unzips it
    /// </summary>
    public class Program
    {
        public static async Task Main(string[] Args)
        {
            string Text = Args.Length > 0 ? string.Join(" ", Args) : "Hello from com.galnotia.sw.core";

            byte[] PdfData = await Pdf.CreateEmptyPdfAsync(Text);
            byte[] ZipData = await Zip.ZipAsync(new List<ZipItem>() { new ZipItem() { FileName = "text.pdf", Data = PdfData } }, "text.zip");

            DataProvider Store = new DataProvider("provider=local;path=" + Path.Combine(Path.GetTempPath(), "com.galnotia.sw.example"));
            await Store.WriteAsync("text.zip", ZipData);

            foreach (ZipItem Item in await Zip.UnzipAsync(await Store.ReadByteAsync("text.zip")))
                Console.WriteLine("{0}: {1} bytes, MD5 {2}", Item.FileName, Item.Data.Length, BitConverter.ToString(await MD5.CreateAsync(Item.Data)).Replace("-", "").ToLower());
        }
    }
}
