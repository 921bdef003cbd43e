/*
 * Packs in-memory files into one ZIP archive and unpacks an archive back into files, using the
 * Syncfusion ZipArchive on a Task.Run thread pool task. ZipItem pairs an entry name with its bytes
 * and is both the input of ZipAsync and the output of UnzipAsync. Neither method throws: any
 * failure comes back as null, so callers must check for null before using the result.
 */
using System;
using System.Threading.Tasks;
using System.IO;
using System.Collections.Generic;
using Syncfusion.Compression;
using Syncfusion.Compression.Zip;

namespace com.galnotia.sw.core.system.io.compression
{
    public class Zip : BaseClass
    {
        /// <summary>
        /// Wraps each item's bytes in a stream, adds it under its FileName with best compression,
        /// then saves the whole archive into one buffer and returns its bytes.
        /// </summary>
        public static async Task<byte[]> ZipAsync(List<ZipItem> ZipItems, String FileName)
        {
            return await Task.Run(() =>
            {
                // Collects every item stream so the finally block can dispose them once the
                // archive has been saved, or after a failure part way through the loop.
                List<MemoryStream> DisposeList = null;
                MemoryStream ms = null;

                try
                {
                    using (MemoryStream ZipData = new MemoryStream())
                    {
                        using (ZipArchive Archive = new ZipArchive())
                        {
                            Archive.DefaultCompressionLevel = CompressionLevel.Best;

                            DisposeList = new List<MemoryStream>();

                            foreach (ZipItem zip in ZipItems)
                            {
                                // A null Data makes this constructor throw, which turns the whole
                                // call into a null result; a null ZipItems list fails the same way
                                // in the foreach.
                                ms = new MemoryStream(zip.Data);//data is the byte[] that has to be read
                                Archive.AddItem(zip.FileName, ms, true, Syncfusion.Compression.FileAttributes.Normal); //FileName is the name of the file
                                DisposeList.Add(ms);
                            }

                            Archive.Save(ZipData, true);

                            // Returning here still runs the finally block, so the item streams are
                            // disposed only after the archive bytes have been copied out.
                            return ZipData.ToArray();
                        }
                    }

                }
                catch (Exception)
                {
                    return null;
                }
                finally
                {
                    if (DisposeList != null)
                    {
                        foreach (var item in DisposeList)
                        {
                            if (item != null)
                                item.Dispose();
                        }
                    }

                    DisposeList = null;


                    // ms is the last stream added and is already in DisposeList; disposing a
                    // MemoryStream a second time has no effect.
                    if (ms != null)
                    {
                        ms.Dispose();
                    }

                    ms = null;
                }

            });

        }

        /// <summary>
        /// Reads a ZIP from a byte array and returns one ZipItem per entry, with the entry name and
        /// its full contents.
        /// </summary>
        public static async Task<List<ZipItem>> UnzipAsync(Byte[] ZipData)
        {
            return await Task.Run(() =>
            {
                try
                {
                    using (MemoryStream ZipDataStream = new MemoryStream(ZipData))
                    {
                        using (ZipArchive archive = new ZipArchive())
                        {
                            List<ZipItem> rc = new List<ZipItem>();

                            archive.Open(ZipDataStream, true);

                            // An archive with no entries throws, and the catch turns that into
                            // null, so an empty ZIP gives null rather than an empty list.
                            if ((archive == null) || (archive?.Items == null) || (archive.Items.Length == 0)) throw new Exception("No files in ZIP archive found");

                            foreach (ZipArchiveItem item in archive.Items)
                            {
                                using (MemoryStream zipData = new MemoryStream())
                                {
                                    // Each entry is copied into its own array so the returned data
                                    // does not depend on archive streams that close when the using
                                    // blocks end.
                                    item.DataStream.CopyTo(zipData);

                                    rc.Add(new ZipItem() { Data = zipData.ToArray(), FileName = item.ItemName });
                                }
                            }
                            return rc;
                        }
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
    }


    public class ZipItem
    {
        public Byte[] Data { get; set; }
        public String FileName { get; set; }
    }
}
