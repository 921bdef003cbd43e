/*
 * Reads, writes, deletes, counts and checks files on an FTP server, an SFTP server or the local
 * file system, chosen per call from a semicolon-separated key=value connection string. Each public
 * operation asks ExtractProvider for the provider and then dispatches to a private FTP, SFTP or
 * local helper. Each helper reads host, port and credentials again, opens its own connection, does
 * one job and disposes the client, so no connection is shared between calls. Target paths combine
 * the configured path key, the caller's subfolder and the file name, with backslashes turned into
 * forward slashes. Missing files read back as an empty array or an empty stream, while connection
 * and port-parse failures propagate to the caller.
 */
using System;
using System.IO;
using System.Net;
using FluentFTP;
using System.Linq;
using System.Threading.Tasks;
using System.Globalization;
using Renci.SshNet;

namespace com.galnotia.sw.core.system.io
{
    /// <summary>
    /// Holds no state besides the connection string, and every property below is recomputed from it
    /// on each access, so assigning ConnectionString after construction changes the target of the
    /// next call.
    /// </summary>
    public class DataProvider
    {
        /// <summary>
        /// Public and writable. The constructor rejects only null, empty or white-space values, not
        /// strings lacking keys, so a string without a provider entry quietly selects LOCAL.
        /// </summary>
        public string ConnectionString = string.Empty;

        public DataProvider(string ConnectionString)
        {
            if (string.IsNullOrWhiteSpace(ConnectionString))
                throw new ArgumentException("Connection String cannot be null, empty or white space.");

            this.ConnectionString = ConnectionString;
        }

        private enum ProviderEnum { FTP, SFTP, LOCAL }
        /// <summary>
        /// Evaluated on every access, so each switch on Provider parses the connection string
        /// again.
        /// </summary>
        private ProviderEnum Provider { get { return ExtractProvider(); } }
        public string Host { get { return ExtractValueForKey("host"); } }
        /// <summary>
        /// Kept as a string; every network helper converts it with int.Parse, so an absent or
        /// non-numeric port throws FormatException before any connection is made.
        /// </summary>
        public string Port { get { return ExtractValueForKey("port"); } }
        public string Username { get { return ExtractValueForKey("username"); } }
        public string Password { get { return ExtractValueForKey("password"); } }
        /// <summary>
        /// Base folder prefixed to every target. Inside methods it is written this.Path because
        /// parameters named Path shadow it, and System.IO.Path is spelled in full for the same
        /// reason.
        /// </summary>
        public string Path { get { return ExtractValueForKey("path"); } }

        ////////////////////////////////////////////////////////////////////////
        public async Task<bool> DeleteAsync(string FileName, string Path = "")
        {
            switch (Provider)
            {
                // The full path is built here and passed as FileName, so the helper's own combine
                // with its empty Path default leaves it unchanged. For example, path=/data, Path
                // "in" and FileName "a.txt" give /data/in/a.txt. A rooted Path argument makes
                // Path.Combine discard the base path.
                case ProviderEnum.FTP: return await Task.Run(() => DeleteFromFtp(System.IO.Path.Combine(this.Path, Path, FileName).Replace("\\", "/")));
                case ProviderEnum.SFTP: return await Task.Run(() => DeleteFromSftp(System.IO.Path.Combine(this.Path, Path, FileName).Replace("\\", "/")));
                // Local deletes also receive forward slashes, which both Windows and Unix file
                // APIs accept. File.Delete does nothing for an absent file, so true comes back
                // either way.
                case ProviderEnum.LOCAL: return await Task.Run(() => DeleteFromLocal(System.IO.Path.Combine(this.Path, Path, FileName).Replace("\\", "/")));
            }

            // Provider only yields the three enum members, so this return is reached only if a
            // member is added without a matching case.
            return false;
        }

        /// <summary>
        /// Both WriteAsync overloads pass their data on as the single params argument of a Save
        /// helper, which branches on its runtime type.
        /// </summary>
        public async Task<bool> WriteAsync(string FileName, Byte[] FileData, string Path = "")
        {
            switch (Provider)
            {
                case ProviderEnum.FTP: return await SaveToFtpAsync(FileName, Path, FileData);
                // SSH.NET's upload is synchronous, so the SFTP save is moved onto the thread pool
                // with Task.Run.
                case ProviderEnum.SFTP: return await Task.Run(() => SaveToSftp(FileName, Path, FileData));
                case ProviderEnum.LOCAL: return await SaveToLocalAsync(FileName, Path, FileData);
            }

            return false;
        }

        public async Task<bool> WriteAsync(string FileName, Stream FileData, string Path = "")
        {
            switch (Provider)
            {
                case ProviderEnum.FTP: return await SaveToFtpAsync(FileName, Path, FileData);
                case ProviderEnum.SFTP: return await Task.Run(() => SaveToSftp(FileName, Path, FileData));
                case ProviderEnum.LOCAL: return await SaveToLocalAsync(FileName, Path, FileData);
            }

            return false;
        }

        /// <summary>
        /// Absent files come back as a zero-length array from every provider, so a caller cannot
        /// tell a missing file from an empty one.
        /// </summary>
        public async Task<Byte[]> ReadByteAsync(string FileName, string Path = "")
        {
            switch (Provider)
            {
                case ProviderEnum.FTP: return await GetBytesFromFtpAsync(FileName, Path);
                case ProviderEnum.SFTP: return await GetBytesFromSftpAsync(FileName, Path);
                case ProviderEnum.LOCAL: return await GetBytesFromLocalAsync(FileName, Path);
                default: throw new NotImplementedException("Specified provider not implemented.");
            };
        }

        /// <summary>
        /// The result is a MemoryStream holding the whole file, positioned at 0, which the caller
        /// must dispose. A missing file yields an empty stream.
        /// </summary>
        public async Task<Stream> ReadStreamAsync(string FileName, string Path = "")
        {
            switch (Provider)
            {
                case ProviderEnum.FTP: return await GetStreamFromFtpAsync(FileName, Path);
                case ProviderEnum.SFTP: return await GetStreamFromSftpAsync(FileName, Path);
                case ProviderEnum.LOCAL: return await GetStreamFromLocalAsync(FileName, Path);
                default: throw new NotImplementedException("Specified provider not implemented.");
            };
        }
        ////////////////////////////////////////////////////////////////////////

        ////////////////////////////////////////////////////////////////////////
        ////////////////////////////////////////////////////////////////////////
        private bool DeleteFromFtp(string FileName, string Path = "")
        {
            //** STEP: Initialization
            string FtpHost     = Host;
            string FtpPort     = Port;
            string FtpUsername = Username;
            string FtpPassword = Password;
            //** END OF STEP
            
            using (FtpClient _Client = new FtpClient())
            {
                _Client.Host = FtpHost;
                _Client.Port = int.Parse(FtpPort);
                _Client.Credentials = new NetworkCredential(FtpUsername, FtpPassword);
                _Client.Connect();
                // Any exception from connecting or deleting propagates out of the using block, so
                // reaching the return below only means none was raised.
                _Client.DeleteFile(System.IO.Path.Combine(Path, FileName).Replace("\\", "/"));
                _Client.Disconnect();
            }
            
            return true;
        }
        ////////////////////////////////////////////////////////////////////////

        ////////////////////////////////////////////////////////////////////////
        private bool DeleteFromSftp(string FileName, string Path = "")
        {
            //** STEP: Initialization
            string SftpHost     = Host;
            string SftpPort     = Port;
            string SftpUsername = Username;
            string SftpPassword = Password;
            //** END OF STEP

            using (SftpClient _Connection = new SftpClient(SftpHost, int.Parse(SftpPort), SftpUsername, SftpPassword))
            {
                _Connection.Connect();
                // As with FTP, failures surface as exceptions, and true only marks a call that
                // completed without one.
                _Connection.Delete(System.IO.Path.Combine(Path, FileName).Replace("\\", "/"));
                _Connection.Disconnect();
            }
            
            return true;
        }
        ////////////////////////////////////////////////////////////////////////

        ////////////////////////////////////////////////////////////////////////
        private bool DeleteFromLocal(string FileName, string Path = "")
        {
            System.IO.File.Delete(System.IO.Path.Combine(Path, FileName));
            return true;
        }
        ////////////////////////////////////////////////////////////////////////
        
        ////////////////////////////////////////////////////////////////////////
        public async Task<int> FilesCountAsync(string Path)
        {
            switch (Provider)
            {
                // Path.Combine with one argument returns it unchanged, so only the slash
                // conversion applies here; the helper then prefixes the configured base path.
                case ProviderEnum.FTP: return await Task.Run(() => FilesCountFromFtp(System.IO.Path.Combine(Path).Replace("\\", "/")));
                case ProviderEnum.SFTP: return await Task.Run(() => FilesCountFromSftp(System.IO.Path.Combine(Path).Replace("\\", "/")));
                case ProviderEnum.LOCAL: return await Task.Run(() => FilesCountFromLocal(System.IO.Path.Combine(Path).Replace("\\", "/")));
            }

            return 0;
        }
        ////////////////////////////////////////////////////////////////////////
        
        ////////////////////////////////////////////////////////////////////////
        public async Task<bool> DirectoryExistsAsync(string Path)
        {
            switch (Provider)
            {
                // Each provider's result is a plain existence check on the base path combined with
                // the given folder.
                case ProviderEnum.FTP: return await Task.Run(() => DirectoryExistsFromFtp(System.IO.Path.Combine(Path).Replace("\\", "/")));
                case ProviderEnum.SFTP: return await Task.Run(() => DirectoryExistsFromSftp(System.IO.Path.Combine(Path).Replace("\\", "/")));
                case ProviderEnum.LOCAL: return await Task.Run(() => DirectoryExistsFromLocal(System.IO.Path.Combine(Path).Replace("\\", "/")));
            }

            return false;
        }
        ////////////////////////////////////////////////////////////////////////
        
        ////////////////////////////////////////////////////////////////////////
        ////////////////////////////////////////////////////////////////////////
        private async Task<bool> SaveToFtpAsync(string FileName, string Path = "", params object[] Args)
        {
            //** STEP: Initialization
            string FtpHost     = Host;
            string FtpPort     = Port;
            // FtpPath is the full target file; the folder part is recomputed below for the
            // existence check and creation.
            string FtpPath     = System.IO.Path.Combine(this.Path, Path, FileName).Replace("\\", "/");
            string FtpUsername = Username;
            string FtpPassword = Password;
            //** END OF STEP

            //** STEP: Uploading data to Ftp serve
            using (FtpClient FtpClient = new FtpClient())
            {           
                FtpClient.Host = FtpHost;
                FtpClient.Port = int.Parse(FtpPort);
                FtpClient.Credentials = new NetworkCredential(FtpUsername, FtpPassword);
                FtpClient.Connect();

                // CreateDirectory's true argument also creates missing parent folders, so a nested
                // subfolder such as a/b/c is made in one call.
                if (!FtpClient.DirectoryExists(System.IO.Path.Combine(this.Path, Path).Replace("\\", "/")))
                    FtpClient.CreateDirectory(System.IO.Path.Combine(this.Path, Path).Replace("\\", "/"), true);

                // The argument checks run after connecting and creating the folder, so a rejected
                // argument still leaves any newly created folder in place.
                if (Args.Length != 1)
                    throw new ArgumentException(string.Format("Invalid amount of arguments passed. Allowed: 1, Passed: {0}", Args.Length));

                // Stream is abstract, so IsSubclassOf(typeof(Stream)) matches any concrete stream,
                // while byte data must be exactly Byte[].
                if (Args[0].GetType().IsSubclassOf(typeof(Stream)))
                {
                    var DataStream = Args[0] as Stream;
                    using (Stream WriteStream = FtpClient.OpenWrite(FtpPath, FtpDataType.Binary))
                    {
                        // Rewinding uploads the whole stream regardless of where the caller left
                        // its position. A non-seekable stream throws NotSupportedException here.
                        DataStream.Seek(0, SeekOrigin.Begin);
                        await DataStream.CopyToAsync(WriteStream);
                        await WriteStream.FlushAsync();
                    };
                }
                else if (Args[0].GetType() == typeof(Byte[]))
                {
                    var dataBytes = Args[0] as Byte[];
                    using (Stream WriteStream = FtpClient.OpenWrite(FtpPath, FtpDataType.Binary))
                    {
                        await WriteStream.WriteAsync(dataBytes, 0, dataBytes.Length);
                    };
                }
                else
                    throw new ArgumentException("Invalid data type passed to ftp provider. Only Stream and Byte[] is allowed.");
            };
            //** END OF STEP

            return true;
        }
        ////////////////////////////////////////////////////////////////////////
        
        ////////////////////////////////////////////////////////////////////////
        private bool SaveToSftp(string FileName, string Path = "", params object[] Args)
        {
            //** STEP: Initialization
            string SftpHost     = Host;
            string SftpPort     = Port;
            string SftpPath     = System.IO.Path.Combine(this.Path, Path, FileName).Replace("\\", "/");
            string SftpUsername = Username;
            string SftpPassword = Password;
            //** END OF STEP

            //** STEP: Uploading data to Sftp server
            using (SftpClient _Connection = new SftpClient(SftpHost, int.Parse(SftpPort), SftpUsername, SftpPassword))
            {
                _Connection.Connect();

                // SFTP has no recursive folder creation in this client, so a second SSH session
                // with the same credentials runs mkdir -p. That command creates missing parents
                // and succeeds if the folder already exists.
                if (!_Connection.Exists(System.IO.Path.Combine(this.Path, Path).Replace("\\", "/")))
                {
                    using (var _Client = new SshClient(SftpHost, int.Parse(SftpPort), SftpUsername, SftpPassword))
                    {
                        _Client.Connect();
                        // Each single quote becomes '\'' so the path stays one quoted shell word.
                        // For example, a folder o'k is sent as mkdir -p 'o'\''k'.
                        _Client.RunCommand(string.Format("mkdir -p '{0}'", System.IO.Path.Combine(this.Path, Path).Replace("\\", "/").Replace("'", "'\\''")));
                        _Client.Disconnect();
                    };
                };

                if (Args.Length != 1)
                    throw new ArgumentException(string.Format("Invalid amount of arguments passed. Allowed: 1, Passed: {0}", Args.Length));

                if (Args[0].GetType().IsSubclassOf(typeof(Stream)))
                {
                    var DataStream = Args[0] as Stream;
                    DataStream.Seek(0, SeekOrigin.Begin);
                    // The true flag lets UploadFile overwrite an existing remote file.
                    _Connection.UploadFile(DataStream, SftpPath, true);
                }
                else if (Args[0].GetType() == typeof(Byte[]))
                {
                    var dataBytes = Args[0] as Byte[];
                    // The array is wrapped in a MemoryStream because UploadFile only accepts a
                    // stream.
                    using (MemoryStream DataStream = new MemoryStream(dataBytes))
                        _Connection.UploadFile(DataStream, SftpPath, true);
                }
                else
                    throw new ArgumentException("Invalid data type passed to Sftp provider. Only Stream and Byte[] is allowed.");
            };
            //** END OF STEP

            return true;
        }
        ////////////////////////////////////////////////////////////////////////
        
        ////////////////////////////////////////////////////////////////////////
        private async Task<bool> SaveToLocalAsync(string FileName, string Path = "", params object[] Args)
        {
            //** STEP: Initialization
            string LocalPath = System.IO.Path.Combine(this.Path, Path, FileName);
            //** END OF STEP

            //** STEP: Writing data to local storage
            if (!System.IO.Directory.Exists(System.IO.Path.Combine(this.Path, Path)))
                System.IO.Directory.CreateDirectory(System.IO.Path.Combine(this.Path, Path));

            // FileMode.Create truncates an existing file, and FileShare.None blocks other opens
            // until disposal. Because the file is opened before the argument checks, a rejected
            // argument leaves it empty.
            using (FileStream FileStream = new FileStream(LocalPath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                if (Args.Length != 1)
                    throw new ArgumentException(string.Format("Invalid amount of arguments passed. Allowed: 1, Passed: {0}", Args.Length));

                if (Args[0].GetType().IsSubclassOf(typeof(Stream)))
                {
                    var DataStream = Args[0] as Stream;
                    // Rewinding writes the full stream content, not just what remains after the
                    // caller's position.
                    DataStream.Seek(0, SeekOrigin.Begin);
                    await DataStream.CopyToAsync(FileStream);
                    await FileStream.FlushAsync();
                    FileStream.Close();
                }
                else if (Args[0].GetType() == typeof(Byte[]))
                {
                    var dataBytes = Args[0] as Byte[];
                    await FileStream.WriteAsync(dataBytes, 0, dataBytes.Length);
                    FileStream.Close();
                }
                else
                    throw new ArgumentException("Invalid data type passed to local provider. Only Stream and Byte[] is allowed.");
            };
            //** END OF STEP

            return true;
        }
        ////////////////////////////////////////////////////////////////////////
        
        ////////////////////////////////////////////////////////////////////////
        private async Task<Byte[]> GetBytesFromFtpAsync(string FileName, string Path = "")
        {
            //** STEP: Initialization
            string FtpHost     = Host;
            string FtpPort     = Port;
            string FtpPath     = System.IO.Path.Combine(this.Path, Path, FileName).Replace("\\", "/");
            string FtpUsername = Username;
            string FtpPassword = Password;
            //** END OF STEP

            //** STEP: Downloading data from FTP server
            using (FtpClient FtpClient = new FtpClient())
            {
                FtpClient.Host = FtpHost;
                FtpClient.Port = int.Parse(FtpPort);
                FtpClient.Credentials = new NetworkCredential(FtpUsername, FtpPassword);
                FtpClient.Connect();

                // Checking existence first turns a missing file into an empty array instead of a
                // download error.
                if (!FtpClient.FileExists(FtpPath))
                    return new Byte[0];

                using (Stream ReadStream = FtpClient.OpenRead(FtpPath, FtpDataType.Binary))
                {
                    // The buffer is sized from the stream's reported Length and filled in a loop,
                    // since ReadAsync may return fewer bytes than requested. For example, a
                    // 10-byte file read as 6 then 4 bytes ends with Offset 10. A 0 return stops
                    // the loop early.
                    Byte[] Buffer = new Byte[ReadStream.Length];
                    int Offset = 0, BytesRead;
                    while (Offset < Buffer.Length && (BytesRead = await ReadStream.ReadAsync(Buffer, Offset, Buffer.Length - Offset)) > 0)
                        Offset += BytesRead;
                    ReadStream.Close();

                    return Buffer;
                }
            }
            //** END OF STEP
        }
        ////////////////////////////////////////////////////////////////////////
        
        ////////////////////////////////////////////////////////////////////////
        private async Task<Stream> GetStreamFromFtpAsync(string FileName, string Path = "")
        {
            //** STEP: Initialization
            string FtpHost     = Host;
            string FtpPort     = Port;
            string FtpPath     = System.IO.Path.Combine(this.Path, Path, FileName).Replace("\\", "/");
            string FtpUsername = Username;
            string FtpPassword = Password;

            // Created before connecting so that the missing-file branch can return it empty.
            var ReturnStream = new MemoryStream();
            //** END OF STEP

            //** STEP: Downloading data from FTP server
            using (FtpClient FtpClient = new FtpClient())
            {
                FtpClient.Host = FtpHost;
                FtpClient.Port = int.Parse(FtpPort);
                FtpClient.Credentials = new NetworkCredential(FtpUsername, FtpPassword);
                FtpClient.Connect();

                if (!FtpClient.FileExists(FtpPath))
                    return ReturnStream;

                using (Stream ReadStream = FtpClient.OpenRead(FtpPath, FtpDataType.Binary))
                {
                    await ReadStream.CopyToAsync(ReturnStream);
                    // Rewinding after the copy lets the caller read from the first byte without
                    // seeking.
                    ReturnStream.Seek(0, SeekOrigin.Begin);
                    ReadStream.Close();
                    return ReturnStream;
                }
            }
            //** END OF STEP
        }
        ////////////////////////////////////////////////////////////////////////
        
        ////////////////////////////////////////////////////////////////////////
        private async Task<Byte[]> GetBytesFromSftpAsync(string FileName, string Path = "")
        {
            // The SSH.NET calls are synchronous, so the whole body, connection included, runs on
            // the thread pool.
            return await Task.Run(() => 
            {
                //** STEP: Initialization
                string SftpHost     = Host;
                string SftpPort     = Port;
                string SftpPath     = System.IO.Path.Combine(this.Path, Path, FileName).Replace("\\", "/");
                string SftpUsername = Username;
                string SftpPassword = Password;
                //** END OF STEP

                MemoryStream ReadStream = new MemoryStream();

                using (SftpClient _Connection = new SftpClient(SftpHost, int.Parse(SftpPort), SftpUsername, SftpPassword))
                {
                    _Connection.Connect();

                    // Returning inside the using block disposes the client even though the
                    // Disconnect call below is skipped.
                    if (!_Connection.Exists(SftpPath))
                        return ReadStream.ToArray();

                    // The file is downloaded fully into memory, so memory use grows with file
                    // size.
                    _Connection.DownloadFile(SftpPath, ReadStream);
                    _Connection.Disconnect();
                    return ReadStream.ToArray();
                }
            });
        }
        ////////////////////////////////////////////////////////////////////////
        
        ////////////////////////////////////////////////////////////////////////
        private async Task<Stream> GetStreamFromSftpAsync(string FileName, string Path = "")
        {
            return await Task.Run(() => 
            {
                //** STEP: Initialization
                string SftpHost     = Host;
                string SftpPort     = Port;
                string SftpPath     = System.IO.Path.Combine(this.Path, Path, FileName).Replace("\\", "/");
                string SftpUsername = Username;
                string SftpPassword = Password;
                //** END OF STEP

                MemoryStream ReadStream = new MemoryStream();

                using (SftpClient _Connection = new SftpClient(SftpHost, int.Parse(SftpPort), SftpUsername, SftpPassword))
                {
                    _Connection.Connect();

                    if (!_Connection.Exists(SftpPath))
                        return ReadStream;

                    _Connection.DownloadFile(SftpPath, ReadStream);
                    // Rewound so the caller starts reading at byte 0, matching the FTP and local
                    // stream readers.
                    ReadStream.Seek(0, SeekOrigin.Begin);
                    _Connection.Disconnect();
                    return ReadStream;
                }
            });
        }
        ////////////////////////////////////////////////////////////////////////
        
        ////////////////////////////////////////////////////////////////////////
        private async Task<Byte[]> GetBytesFromLocalAsync(string FileName, string Path = "")
        {
            //** STEP: Initialization
            string LocalPath = System.IO.Path.Combine(this.Path, Path, FileName);
            //** END OF STEP

            //** STEP: Downloading data from local storage
            if (!(new FileInfo(LocalPath).Exists))
                return new byte[0];

            using (FileStream FileStream = new FileStream(LocalPath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // The buffer is sized to the file length and passed to a single ReadAsync call.
                Byte[] Buffer = new Byte[FileStream.Length];
                await FileStream.ReadAsync(Buffer, 0, Buffer.Length);
                FileStream.Close();

                return Buffer;
            }
            //** END OF STEP
        }
        ////////////////////////////////////////////////////////////////////////
        
        ////////////////////////////////////////////////////////////////////////
        private async Task<Stream> GetStreamFromLocalAsync(string FileName, string Path = "")
        {
            //** STEP: Initialization
            string LocalPath = System.IO.Path.Combine(this.Path, Path, FileName);

            var ReturnStream = new MemoryStream();
            //** END OF STEP

            //** STEP: Downloading data from local storage
            if (!(new FileInfo(LocalPath).Exists))
                return ReturnStream;

            // The file is copied into memory and closed before returning, so the caller holds no
            // file handle.
            using (FileStream FileStream = new FileStream(LocalPath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                await FileStream.CopyToAsync(ReturnStream);
                ReturnStream.Seek(0, SeekOrigin.Begin);
                FileStream.Close();
                return ReturnStream;
            }
            //** END OF STEP
        }
        ////////////////////////////////////////////////////////////////////////
        
        ////////////////////////////////////////////////////////////////////////
        private int FilesCountFromFtp(string Path)
        {
            string FtpHost     = Host;
            string FtpPort     = Port;
            string FtpUsername = Username;
            string FtpPassword = Password;

            using (FtpClient _Client = new FtpClient())
            {
                _Client.Host = FtpHost;
                _Client.Port = int.Parse(FtpPort);
                _Client.Credentials = new NetworkCredential(FtpUsername, FtpPassword);
                _Client.Connect();

                // GetListing returns every entry in the folder, so subfolders are counted together
                // with files.
                var FtpList = _Client.GetListing(System.IO.Path.Combine(this.Path, Path).Replace("\\", "/"));

                _Client.Disconnect();

                // A null listing maps to 0; otherwise the result equals Length.
                if (FtpList == null || FtpList?.Length == 0)
                    return 0;

                return FtpList.Length;
            }
        }
        ////////////////////////////////////////////////////////////////////////
        ////////////////////////////////////////////////////////////////////////
        private int FilesCountFromSftp(string Path)
        {   
            //** STEP: Initialization
            string SftpHost     = Host;
            string SftpPort     = Port;
            string SftpUsername = Username;
            string SftpPassword = Password;
            //** END OF STEP
            
            using (SftpClient _Connection = new SftpClient(SftpHost, int.Parse(SftpPort), SftpUsername, SftpPassword))
            {            
                _Connection.Connect();

                // Raw SFTP listings include the . and .. entries, which are removed. Subfolders
                // still count.
                var SftpList = _Connection.ListDirectory(System.IO.Path.Combine(this.Path, Path).Replace("\\", "/"))
                                                        .Where(x => x.Name != "." && x.Name != "..")
                                                        .Select(x => x.FullName)
                                                        .ToList();

                _Connection.Disconnect();

                if (SftpList == null || SftpList?.Count == 0)
                    return 0;

                return SftpList.Count;
            };
        }
        ////////////////////////////////////////////////////////////////////////
        ////////////////////////////////////////////////////////////////////////
        private int FilesCountFromLocal(string Path)
        {
            // EnumerateFiles counts only files directly inside the folder, not subfolders, unlike
            // the two remote counts. It throws DirectoryNotFoundException when the folder is
            // absent.
            var FilesList = System.IO.Directory.EnumerateFiles(System.IO.Path.Combine(this.Path, Path));
            if (FilesList == null || FilesList?.Count() == 0)
                return 0;    
                
            return FilesList.Count();
        }
        ////////////////////////////////////////////////////////////////////////
        ////////////////////////////////////////////////////////////////////////
        private bool DirectoryExistsFromFtp(string Path) 
        {
            //** STEP: Initialization
            string FtpHost     = Host;
            string FtpPort     = Port;
            string FtpUsername = Username;
            string FtpPassword = Password;
            //** END OF STEP
            
            using (FtpClient _Client = new FtpClient())
            {
                _Client.Host = FtpHost;
                _Client.Port = int.Parse(FtpPort);
                _Client.Credentials = new NetworkCredential(FtpUsername, FtpPassword);
                _Client.Connect();

                var Exists = _Client.DirectoryExists(System.IO.Path.Combine(this.Path, Path).Replace("\\", "/"));

                _Client.Disconnect();

                return Exists;
            };
        }
        ////////////////////////////////////////////////////////////////////////
        ////////////////////////////////////////////////////////////////////////
        private bool DirectoryExistsFromSftp(string Path)
        {   
            //** STEP: Initialization
            string SftpHost     = Host;
            string SftpPort     = Port;
            string SftpUsername = Username;
            string SftpPassword = Password;
            //** END OF STEP
            
            using (SftpClient _Connection = new SftpClient(SftpHost, int.Parse(SftpPort), SftpUsername, SftpPassword))
            {            
                _Connection.Connect();

                // SFTP existence is checked with Exists on the combined base path and folder.
                var Exists = _Connection.Exists(System.IO.Path.Combine(this.Path, Path).Replace("\\", "/"));

                _Connection.Disconnect();

                return Exists;
            };
        }
        ////////////////////////////////////////////////////////////////////////
        ////////////////////////////////////////////////////////////////////////
        private bool DirectoryExistsFromLocal(string Path)
        {
            return System.IO.Directory.Exists(System.IO.Path.Combine(this.Path, Path));
        }
        ////////////////////////////////////////////////////////////////////////
        
        ////////////////////////////////////////////////////////////////////////
        ////////////////////////////////////////////////////////////////////////
        private ProviderEnum ExtractProvider()
        {
            // Every failure, including a missing or unknown provider, is caught below and maps to
            // LOCAL, so a mistyped provider makes operations act on local storage rather than
            // raise.
            try
            {
                var Provider = ExtractValueForKey("provider");
                if (string.IsNullOrWhiteSpace(Provider))
                    throw new ArgumentException("No provider specified.");

                // ToTitleCase followed by ToUpper makes the match case-insensitive. For example,
                // "sftp" becomes "Sftp", then "SFTP", which parses to the SFTP member.
                Provider = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(Provider);
                if (Enum.TryParse(Provider.ToUpper(), out ProviderEnum _Provider)) return _Provider;
                else throw new ArgumentException(string.Format("Invalid provider specified. Passed: {0}", Provider));
            }
            catch (Exception)
            {
                return ProviderEnum.LOCAL;
            }
            finally { }
        }
        ////////////////////////////////////////////////////////////////////////
        
        ////////////////////////////////////////////////////////////////////////
        ////////////////////////////////////////////////////////////////////////
        public string ExtractValueForKey(string Key)
        {
            try
            {
                // Entries are separated by ';', and an entry's key is the text before its first
                // '=', trimmed and compared case-insensitively. Values are returned untrimmed.
                var ConnectionStringParts = this.ConnectionString.Split(';');

                // An absent key yields an empty string, which the properties pass on unchanged.
                if (!ConnectionStringParts.Any(x => x.Split('=')[0].Trim().ToLowerInvariant() == Key.ToLowerInvariant())) return string.Empty;

                // SingleOrDefault throws when the key appears twice, and the catch below also
                // turns that into an empty string.
                var _ParamKeyPart = ConnectionStringParts.SingleOrDefault(x => x.Split('=')[0].Trim().ToLowerInvariant() == Key.ToLowerInvariant());
                // Splitting into at most two parts keeps any later '=' in the value. For example,
                // "password=a=b" yields "a=b".
                var _ParamSplit   = _ParamKeyPart.Split(new[] { '=' }, 2);
                
                // An entry that names the key without any '=', such as "host", throws here, and
                // the catch maps that to empty as well.
                if (_ParamSplit.Length != 2)
                    throw new ArgumentException(string.Format("Invalid {0} formatting. Passed: {1}", Key, _ParamKeyPart));

                return _ParamSplit[1];
            }
            catch (Exception)
            {
                return string.Empty;
            }
            finally { }
        }
        ////////////////////////////////////////////////////////////////////////
        
        ////////////////////////////////////////////////////////////////////////
        ////////////////////////////////////////////////////////////////////////
    }
}
