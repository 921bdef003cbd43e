// Stand-in for Syncfusion.Compression (Syncfusion's packages need a paid licence key, so they are not used here).
// Only the members com.galnotia.sw.core calls, handing the work on to System.IO.Compression.
using System;
using System.Collections.Generic;
using System.IO;

namespace Syncfusion.Compression
{
    /// <summary>
    /// Only Best exists in this stub; Syncfusion's enum also has lower levels such as NoCompression
    /// and BestSpeed.
    /// </summary>
    public enum CompressionLevel { Best }

    public enum FileAttributes { Normal }
}

namespace Syncfusion.Compression.Zip
{
    public class ZipArchiveItem
    {
        public string ItemName { get; internal set; }
        public Stream DataStream { get; internal set; }
    }

    public class ZipArchive : IDisposable
    {
        private readonly List<ZipArchiveItem> _Items = new List<ZipArchiveItem>();

        public CompressionLevel DefaultCompressionLevel { get; set; } = CompressionLevel.Best;

        public ZipArchiveItem[] Items { get { return _Items.ToArray(); } }

        public void AddItem(string ItemName, Stream Data, bool CloseStream, FileAttributes Attributes)
        {
            MemoryStream Copy = new MemoryStream();
            Data.CopyTo(Copy);
            Copy.Position = 0;
            if (CloseStream) Data.Dispose();
            _Items.Add(new ZipArchiveItem() { ItemName = ItemName, DataStream = Copy });
        }

        public void Save(Stream Output, bool CloseStream)
        {
            using (var Archive = new System.IO.Compression.ZipArchive(Output, System.IO.Compression.ZipArchiveMode.Create, !CloseStream))
            {
                foreach (ZipArchiveItem Item in _Items)
                {
                    // Every entry is written at Optimal whatever DefaultCompressionLevel holds, so
                    // setting that property changes nothing in this stub, unlike Syncfusion, which
                    // compresses with the archive's chosen level.
                    using (Stream Entry = Archive.CreateEntry(Item.ItemName, System.IO.Compression.CompressionLevel.Optimal).Open())
                    {
                        Item.DataStream.Position = 0;
                        Item.DataStream.CopyTo(Entry);
                    }
                }
            }
        }

        public void Open(Stream Input, bool CloseStream)
        {
            using (var Archive = new System.IO.Compression.ZipArchive(Input, System.IO.Compression.ZipArchiveMode.Read, !CloseStream))
            {
                foreach (var Entry in Archive.Entries)
                {
                    using (Stream Data = Entry.Open())
                    {
                        AddItem(Entry.FullName, Data, false, FileAttributes.Normal);
                    }
                }
            }
        }

        public void Dispose()
        {
            foreach (ZipArchiveItem Item in _Items) Item.DataStream.Dispose();
            _Items.Clear();
        }
    }
}
