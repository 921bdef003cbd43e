using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace com.galnotia.sw.core.system.io
{
    /// <summary>
    /// Provides a set of convenient functions to manage files
    /// </summary>
    public class File : BaseClass
    {
        #region CONSTANTS
        /// <summary>
        /// Suffix of the named mutex that serialises operations on one file name across processes.
        /// Xml uses this constant as well, so File and Xml block each other on the same name. For
        /// example, "Logs\App.txt" gives Global\logs/app.txt.file.mutex.
        /// </summary>
        internal const string EXT_MUTEX = ".file.mutex";
        #endregion

        #region CONSTRUCTORS
        /// <summary>
        /// Default constructors
        /// </summary>
        public File() : base()
        {
            try
            {
            }
            catch (Exception)
            {
            }
            finally { }
        }
        #endregion

        #region STATIC
        /// <summary>
        /// Reports whether the file under Path can be opened exclusively. True means it cannot be
        /// used right now. An empty name, a missing file and any other error also return true,
        /// after being logged.
        /// </summary>
        public static bool IsFileLocked(string FileName, string Path = "")
        {
            Mutex _Mutex = null;

            try
            {
                if (string.IsNullOrEmpty(FileName)) throw new Exception("No file name or content was supplied");

                string appPath = Environment.AppPath(Path);

                if (!System.IO.File.Exists(System.IO.Path.Combine(appPath, FileName))) throw new Exception("File does not exists");
                try
                {
                    // Global\ puts the mutex in the machine-wide namespace, where every session
                    // can see it. The backslash is the namespace separator in mutex names, which
                    // is why '\' becomes '/'. The key is FileName alone, lowercased: the same name
                    // under different Path values shares one mutex, and so do names that differ
                    // only in case.
                    _Mutex = Mutex.OpenExisting(@"Global\" + FileName.ToLower().Replace('\\', '/') + File.EXT_MUTEX);
                }
                catch (Exception)
                {
                    // OpenExisting throws when no mutex with that name exists or it cannot be
                    // opened. The mutex is created unowned so that WaitOne below takes it like any
                    // other caller. If two processes race here, both end up with the same named
                    // mutex, because creating one opens it when it already exists.
                    _Mutex = new Mutex(false, @"Global\" + FileName.ToLower().Replace('\\', '/') + File.EXT_MUTEX);
                }

                // WaitOne with no timeout blocks until the mutex is owned. A mutex left abandoned
                // by an exited thread shows up as an AbandonedMutexException, which the outer
                // catch handles.
                if (_Mutex.WaitOne())
                {
                    try 
                    {
                        // FileShare.None makes this open fail while any other handle to the file
                        // is open, in this process or another. That failure is reported as
                        // "locked".
                        using (FileStream _FileStream = new FileStream(System.IO.Path.Combine(appPath, FileName), FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                        {
                            return false;
                        }
                    }
                    catch { return true; }
                }
                else { return false; }
            }
            catch (Exception ex)
            {
                using (StreamWriter _StreamWriter = new StreamWriter(Environment.AppPath(@"com.galnotia.sw.atomicerror.log"), true))
                { _StreamWriter.WriteLine("Error " + DateTime.UtcNow.ToString() + " com.galnotia.sw.core.system.io.File.IsFileLocked : " + ex.Message); _StreamWriter.Flush(); _StreamWriter.Close(); }

                return true;
            }
            finally
            {
                if (_Mutex != null) { _Mutex.ReleaseMutex(); _Mutex.Dispose(); } _Mutex = null;
            }
        }
        public static async Task<bool> IsFileLockedAsync(string FileName, string Path = "")
        {
            // Task.Run runs all of IsFileLocked on one pool thread, so the mutex is acquired and
            // released by the same thread.
            return await Task.Run<bool>(() => IsFileLocked(FileName, Path));
        }

        /// <summary>
        /// Simple file write for text data
        /// </summary>
        /// <param name="FileName">The name of the file to be written. Supports fully qualified paths to the file name</param>
        /// <param name="Content">The content to be written</param>
        /// <param name="Path">Optional parameter the name of the directory to be appended to the filename - leave empty for current AppPath</param>
        /// <param name="Append">Set this property to True to append the text to the file, or to False to overwrite. Default is True.</param>
        /// <param name="WriteLine">Optional parameter to write string and a new line cahracter at the end of the file</param>
        /// <param name="Encoding">The character encoding to be used. The default is UTF8</param>
        /// <returns>The result of the operation True/False</returns>
        public static bool Write(string FileName, string Content, string Path = "", bool Append = true, bool WriteLine = false, System.Text.Encoding Encoding = null, bool Overwrite = true)
        {
            Mutex _Mutex = null;

            // Empty Content counts as an error, so an empty file cannot be written here; false is
            // returned after logging.
            try
            {
                //Parameters check
                if (string.IsNullOrEmpty(FileName) || string.IsNullOrEmpty(Content)) throw new Exception("No file name or content was supplied");

                string appPath = Environment.AppPath(Path);

                // Deletion happens before the mutex is taken. Path.Combine returns FileName
                // unchanged when FileName is fully qualified.
                if (Overwrite && !Append)
                { 
                    if (System.IO.File.Exists(System.IO.Path.Combine(appPath, FileName))) System.IO.File.Delete(System.IO.Path.Combine(appPath, FileName)); 
                }

                try { _Mutex = Mutex.OpenExisting(@"Global\" + FileName.ToLower().Replace('\\', '/') + File.EXT_MUTEX); }
                catch (Exception) { _Mutex = new Mutex(false, @"Global\" + FileName.ToLower().Replace('\\', '/') + File.EXT_MUTEX); }

                // The mutex is held for the whole write, so readers that use this class never see
                // a partial write. Encoding.UTF8 writes a byte order mark when the file is new or
                // empty.
                if (_Mutex.WaitOne())
                {
                    //Write the content
                    using (StreamWriter _StreamWriter = new StreamWriter(string.IsNullOrEmpty(Path) ? Environment.AppPath(FileName) : System.IO.Path.Combine(Path, FileName), Append, Encoding ?? Encoding.UTF8))
                    {
                        _StreamWriter.AutoFlush = true;
                        if (WriteLine) _StreamWriter.WriteLine(Content);
                        else _StreamWriter.Write(Content);
                        _StreamWriter.Flush();
                        _StreamWriter.Close();
                    }
                }

                return true; //In case of a system error, any operation would assume the file has been updated, because the content of the file is unknown
            }
            catch (Exception ex)
            {
                using (StreamWriter _StreamWriter = new StreamWriter(Environment.AppPath(@"com.galnotia.sw.atomicerror.log"), true))
                { _StreamWriter.WriteLine("Error " + DateTime.UtcNow.ToString() + " com.galnotia.sw.core.system.io.File.Write : " + ex.Message); _StreamWriter.Flush(); _StreamWriter.Close(); }

                return false;
            }
            finally
            {
                if (_Mutex != null) { _Mutex.ReleaseMutex(); _Mutex.Dispose(); } _Mutex = null;
            }
        }
        /// <summary>
        /// Simple file write for text data
        /// </summary>
        /// <param name="FileName">The name of the file to be written. Supports fully qualified paths to the file name</param>
        /// <param name="Content">The content to be written</param>
        /// <param name="Path">Optional parameter the name of the directory to be appended to the filename - leave empty for current AppPath</param>
        /// <param name="Append">Set this property to True to append the text to the file, or to False to overwrite. Default is False.</param>
        /// <param name="WriteLine">Optional parameter to write string and a new line cahracter at the end of the file</param>
        /// <param name="Encoding">The character encoding to be used. The default is UTF8</param>
        /// <returns>The result of the operation True/False</returns>
        public static async Task<bool> WriteAsync(string FileName, string Content, string Path = "", bool Append = false, bool WriteLine = false, System.Text.Encoding Encoding = null, bool Overwrite = true)
        {
            // Append defaults to false here, unlike Write, so with the default Overwrite an
            // existing file is replaced.
            Mutex _Mutex = null;

            try
            {
                //Parameters check
                if (string.IsNullOrEmpty(FileName) || string.IsNullOrEmpty(Content)) throw new Exception("No file name or content was supplied");

                string appPath = Environment.AppPath(Path);

                if (Overwrite && !Append)
                { 
                    if (System.IO.File.Exists(System.IO.Path.Combine(appPath, FileName))) System.IO.File.Delete(System.IO.Path.Combine(appPath, FileName)); 
                }

                try { _Mutex = Mutex.OpenExisting(@"Global\" + FileName.ToLower().Replace('\\', '/') + File.EXT_MUTEX); }
                catch (Exception) { _Mutex = new Mutex(false, @"Global\" + FileName.ToLower().Replace('\\', '/') + File.EXT_MUTEX); }

                if (_Mutex.WaitOne())
                {
                    //Write the content
                    using (StreamWriter _StreamWriter = new StreamWriter(string.IsNullOrEmpty(Path) ? Environment.AppPath(FileName) : System.IO.Path.Combine(Path, FileName), Append, Encoding ?? Encoding.UTF8))
                    {
                        _StreamWriter.AutoFlush = true;
                        // This method contains no await, so it runs to the end on the calling
                        // thread before its task is returned. Waiting on the writes keeps WaitOne
                        // and ReleaseMutex on the same thread, which a Mutex requires; an await
                        // here could resume on another thread.
                        if (WriteLine) _StreamWriter.WriteLineAsync(Content).Wait();
                        else _StreamWriter.WriteAsync(Content).Wait();
                        _StreamWriter.Flush();
                        _StreamWriter.Close();
                    }
                }

                return true; //In case of a system error, any operation would assume the file has been updated, because the content of the file is unknown
            }
            catch (Exception ex)
            {
                using (StreamWriter _StreamWriter = new StreamWriter(Environment.AppPath(@"com.galnotia.sw.atomicerror.log"), true))
                { _StreamWriter.WriteLine("Error " + DateTime.UtcNow.ToString() + " com.galnotia.sw.core.system.io.File.WriteAsync : " + ex.Message); _StreamWriter.Flush(); _StreamWriter.Close(); }

                return false;
            }
            finally
            {
                if (_Mutex != null) { _Mutex.ReleaseMutex(); _Mutex.Dispose(); } _Mutex = null;
            }
        }

        /// <summary>
        /// Simple file reader for text data
        /// </summary>
        /// <param name="FileName">The name of the file to be read. Supports fully qualified paths to the file name</param>
        /// <param name="Path">Optional parameter the name of the directory to be appended to the filename - leave empty for current AppPath</param>
        /// <param name="Encoding">The character encoding to be used. The default is UTF8</param>
        /// <returns>The returned string containing the content of the document</returns>
        public static string Read(string FileName, string Path = "", System.Text.Encoding Encoding = null)
        {
            Mutex _Mutex = null;

            // Both an empty file and any failure, including a missing file, return string.Empty,
            // so the two cannot be told apart.
            try
            {
                //Parameters check
                if (string.IsNullOrEmpty(FileName)) throw new Exception("No file name or content was supplied");

                string appPath = Environment.AppPath(Path);

                try { _Mutex = Mutex.OpenExisting(@"Global\" + FileName.ToLower().Replace('\\', '/') + File.EXT_MUTEX); }
                catch (Exception) { _Mutex = new Mutex(false, @"Global\" + FileName.ToLower().Replace('\\', '/') + File.EXT_MUTEX); }

                if (_Mutex.WaitOne())
                {
                    // This StreamReader constructor honours a byte order mark, so Encoding applies
                    // only to files that have none.
                    using (StreamReader _StreamReader = new StreamReader(string.IsNullOrEmpty(Path) ? Environment.AppPath(FileName) : System.IO.Path.Combine(Path, FileName), Encoding ?? Encoding.UTF8))
                    {
                        return _StreamReader.ReadToEnd();
                    }
                }
                else { return string.Empty; }
            }
            catch (Exception ex)
            {
                using (StreamWriter _StreamWriter = new StreamWriter(Environment.AppPath(@"com.galnotia.sw.atomicerror.log"), true))
                { _StreamWriter.WriteLine("Error " + DateTime.UtcNow.ToString() + " com.galnotia.sw.core.system.io.File.Read : " + ex.Message); _StreamWriter.Flush(); _StreamWriter.Close(); }

                return string.Empty;
            }
            finally
            {
                if (_Mutex != null) { _Mutex.ReleaseMutex(); _Mutex.Dispose(); } _Mutex = null;
            }
        }
        /// <summary>
        /// Simple file reader for text data
        /// </summary>
        /// <param name="FileName">The name of the file to be read. Supports fully qualified paths to the file name</param>
        /// <param name="Path">Optional parameter the name of the directory to be appended to the filename - leave empty for current AppPath</param>
        /// <param name="Encoding">The character encoding to be used. The default is UTF8</param>
        /// <returns>The returned string containing the content of the document</returns>
        public static async Task<string> ReadAsync(string FileName, string Path = "", System.Text.Encoding Encoding = null)
        {
            // Task.Run runs all of Read on one pool thread, so the mutex stays with a single
            // thread.
            return await Task.Run(() => 
            {
                return File.Read(FileName, Path, Encoding);
            });
        }

        /// <summary>
        /// File delete
        /// </summary>
        /// <param name="FileName">The name of the file to be deleted. Supports fully qualified path</param>
        /// <returns>True on success. False on failure</returns>
        public static bool Delete(string FileName)
        {
            try
            {
                if (string.IsNullOrEmpty(FileName)) throw new Exception("No file name was supplied");
                // A missing file gives false rather than counting as already deleted. The result
                // is whether the file is gone afterwards. No mutex is taken, so this does not wait
                // for Write or Read on the same name.
                if (!System.IO.File.Exists(FileName)) throw new Exception("Source file " + FileName + " does not exist. Delete failed.");

                System.IO.File.Delete(FileName);

                return !System.IO.File.Exists(FileName);
            }
            catch (Exception)
            {
                return false;
            }
            finally { }
        }
        /// <summary>
        /// File delete - awaitable
        /// </summary>
        /// <param name="FileName">The name of the file to be deleted. Supports fully qualified path</param>
        /// <returns>True on success. False on failure</returns>
        public static async Task<bool> DeleteAsync(string FileName)
        {
            return await Task.Run(() =>
            {
                return Delete(FileName);
            });
        }

        /// <summary>
        /// File copy
        /// </summary>
        /// <param name="FileNameSource">The name of the file to be copied. Supports fully qualified path</param>
        /// <param name="FileNameDestination">The name of the destination file. Supports fully qualified path</param>
        /// <returns>True on success. False on failure</returns>
        public static bool Copy(string FileNameSource, string FileNameDestination)
        {
            try
            {
                if (string.IsNullOrEmpty(FileNameSource) || string.IsNullOrEmpty(FileNameDestination)) throw new Exception("Both source and destination file parameters must be supplied");
                if (!System.IO.File.Exists(FileNameSource)) throw new Exception("Source file " + FileNameSource + " does not exist. Copy failed.");

                // The third argument lets an existing destination be overwritten. A missing source
                // or any copy error gives false.
                System.IO.File.Copy(FileNameSource, FileNameDestination, true);

                return System.IO.File.Exists(FileNameDestination);
            }
            catch (Exception)
            {
                return false;
            }
            finally { }
        }
        /// <summary>
        /// File copy - awaitable
        /// </summary>
        /// <param name="FileNameSource">The name of the file to be copied. Supports fully qualified path</param>
        /// <param name="FileNameDestination">The name of the destination file. Supports fully qualified path</param>
        /// <returns>True on success. False on failure</returns>
        public static async Task<bool> CopyAsync(string FileNameSource, string FileNameDestination)
        {
            return await Task.Run(() =>
            {
                return Copy(FileNameSource, FileNameDestination);
            });
        }

        /// <summary>
        /// Configuration File - Serializes a generic object to file
        /// </summary>
        /// <typeparam name="T">The type of the object to be serialized to file</typeparam>
        /// <param name="Entity">The object to be serialized</param>
        /// <returns></returns>
        public static bool ConfigWrite<T>(T Entity)
        {
            try
            {
                if (Entity == null) throw new Exception("No object was supplied");

                // The file name is the lowercased full name of the runtime type plus ".acfg", for
                // example Ns.Settings gives ns.settings.acfg, resolved with an empty Path.
                // ConfigRead uses typeof(T) instead, so the two find the same file only when the
                // instance's type is exactly T. Append false with Overwrite true replaces any
                // earlier file.
                return File.Write(Entity.GetType().FullName.ToLower() + ".acfg", Serialize(Entity), "", false, false, null, true);
            }
            catch (Exception)
            {
                return false;
            }
            finally { }
        }
        /// <summary>
        /// Configuration File - Serializes a generic object to file
        /// </summary>
        /// <typeparam name="T">The type of the object to be serialized to file</typeparam>
        /// <param name="Entity">The object to be serialized</param>
        /// <returns></returns>
        public static async Task<bool> ConfigWriteAsync<T>(T Entity)
        {
            try
            {
                if (Entity == null) throw new Exception("No object was supplied");

                // Relies on WriteAsync defaulting to Append false and Overwrite true, which gives
                // the same replacement as ConfigWrite.
                return await File.WriteAsync(Entity.GetType().FullName.ToLower() + ".acfg", await SerializeAsync(Entity));
            }
            catch (Exception)
            {
                return false;
            }
            finally { }
        }

        /// <summary>
        /// Configuration File - Deserializes an object from file
        /// </summary>
        /// <typeparam name="T">The type of object to be deserialized from file</typeparam>
        /// <returns>The instance of T read from file</returns>
        public static T ConfigRead<T>()
        {
            try
            {
                // The file name comes from typeof(T). Any exception, including one from
                // Deserialize, gives default(T). A missing file reaches Deserialize as an empty
                // string, because Read does not throw.
                return Deserialize<T>(File.Read(typeof(T).FullName.ToLower() + ".acfg"));
            }
            catch (Exception)
            {
                return default(T);
            }
            finally { }
        }
        /// <summary>
        /// Configuration File - Deserializes an object from file
        /// </summary>
        /// <typeparam name="T">The type of object to be deserialized from file</typeparam>
        /// <returns>The instance of T read from file</returns>
        public static async Task<T> ConfigReadAsync<T>()
        {
            try
            {
                return await DeserializeAsync<T>(await File.ReadAsync(typeof(T).FullName.ToLower() + ".acfg"));
            }
            catch (Exception)
            {
                return default(T);
            }
            finally { }
        }

        /// <summary>
        /// File data safe move. The function will substite the destination file of data, if exists, and move the new data to the new position
        /// </summary>
        /// <param name="FileNameSource">Source file</param>
        /// <param name="FileNameDestination">Destination file</param>
        /// <returns>True on success. False on failure</returns>
        public static bool Move(string FileNameSource, string FileNameDestination)
        {
            try
            {
                if (string.IsNullOrEmpty(FileNameSource) || string.IsNullOrEmpty(FileNameDestination)) throw new Exception("Both source and destination file parameters must be supplied");
                if (!System.IO.File.Exists(FileNameSource)) throw new Exception("Source file " + FileNameSource + " does not exist. Move failed.");

                //Delete the destination file if exists
                if (System.IO.File.Exists(FileNameDestination)) System.IO.File.Delete(FileNameDestination);

                // This File.Move overload does not replace an existing destination, which is why
                // the destination was deleted first. If the move then fails, the destination is
                // already gone and false is returned.
                System.IO.File.Move(FileNameSource, FileNameDestination);

                return System.IO.File.Exists(FileNameDestination);
            }
            catch (Exception)
            {
                return false;
            }
            finally { }
        }
        /// <summary>
        /// File data safe move. The function will substite the destination file of data, if exists, and move the new data to the new position
        /// </summary>
        /// <param name="FileNameSource">Source file</param>
        /// <param name="FileNameDestination">Destination file</param>
        /// <returns>True on success. False on failure</returns>
        public static async Task<bool> MoveAsync(string FileNameSource, string FileNameDestination)
        {
            try
            {
                return await Task.Run(() =>
                {
                    return Move(FileNameSource, FileNameDestination);
                });
            }
            catch (Exception)
            { 
                return false;
            }
            finally { }
        }

        /// <summary>
        /// File log rotate
        /// </summary>
        /// <param name="FileName">The file to be rotated</param>
        /// <param name="ShadowCopies">The number of shadow copies file copies to be maintained</param>
        /// <returns>True on success. False on failure</returns>
        public static bool Rotate(string FileName, int ShadowCopies)
        {
            try
            {
                if (string.IsNullOrEmpty(FileName)) throw new Exception("No file name was supplied");
                // A ShadowCopies value below 1, or a missing FileName, gives false with nothing
                // renamed.
                if (ShadowCopies < 1) throw new Exception("Shadow copies must be greater/equal 1");

                if (System.IO.File.Exists(FileName))
                {
                    //Delete the last one
                    if (System.IO.File.Exists(FileName + "." + ShadowCopies.ToString())) System.IO.File.Delete(FileName + "." + ShadowCopies.ToString());

                    //Rename the intermediary copies - in backward order
                    for (Int32 i = ShadowCopies - 1; i > 0; i--)
                    {
                        // With ShadowCopies 3: f.3 is deleted, f.2 becomes f.3, f.1 becomes f.2,
                        // and then f becomes f.1. Working from the highest number down means each
                        // target name has just been freed. Missing numbers are skipped. With
                        // ShadowCopies 1 the loop does not run.
                        if (System.IO.File.Exists(FileName + "." + i.ToString())) System.IO.File.Move(FileName + "." + i.ToString(), FileName + "." + (i + 1).ToString());
                    }

                    //Make the main copy the shadow copy
                    if (System.IO.File.Exists(FileName))
                    {
                        // After this FileName no longer exists, and the next write creates it
                        // again. The whole rotation takes no mutex, so it does not wait for
                        // writers.
                        System.IO.File.Move(FileName, FileName + "." + 1.ToString());

                        System.IO.File.Delete(FileName);
                    }

                    return true;
                }
                else throw new Exception("File name " + FileName + " doesnt exist. Rotation not possible.");
            }
            catch (Exception)
            {
                return false;
            }
            finally { }
        }
        /// <summary>
        /// File log rotate
        /// </summary>
        /// <param name="FileName">The file to be rotated</param>
        /// <param name="ShadowCopies">The number of shadow copies file copies to be maintained</param>
        /// <returns>True on success. False on failure</returns>
        public static async Task<bool> RotateAsync(string FileName, int ShadowCopies)
        {
            try
            {
                return await Task.Run(() =>
                {
                    return Rotate(FileName, ShadowCopies);
                });
            }
            catch (Exception)
            {
                return false;
            }
            finally { }
        }

        #endregion
    }

    /// <summary>
    /// Provides a set of convenient functions to manage memory mapped files
    /// </summary>
    public class MemoryFile : BaseClass
    {
        #region CONSTANTS
        /// <summary>
        /// Differs from File.EXT_MUTEX, so a memory file and a disk file with the same name lock
        /// independently.
        /// </summary>
        private const string EXT_MUTEX = ".memory.mutex";
        private const string EXT_MMF = ".mmf";
        #endregion

        //Holds each memory mapped file for the life of the process: one that nothing holds is released by the garbage collector, and its content with it
        private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, System.IO.MemoryMappedFiles.MemoryMappedFile> _MemoryMappedFiles = new System.Collections.Concurrent.ConcurrentDictionary<string, System.IO.MemoryMappedFiles.MemoryMappedFile>();

        #region CONSTRUCTORS
        /// <summary>
        /// Default constructor
        /// </summary>
        public MemoryFile() : base()
        {
            try
            {
            }
            catch (Exception)
            {
            }
            finally { }
        }
        #endregion

        #region STATIC

        #region WRITE
        /// <summary>
        /// Writes a string to a memory file, creating the file if not already exsting, overwriting the existing content
        /// </summary>
        /// <param name="FileName">The unique file name</param>
        /// <param name="Content">The string to be saved to the file</param>
        /// <returns></returns>
        public static bool Write(string FileName, string Content)
        {
            Mutex _Mutex = null; System.IO.MemoryMappedFiles.MemoryMappedFile _MemoryMappedFile = null; StreamWriter _StreamWriter = null;

            // Empty content or any error gives false. The map lives for as long as this process
            // holds it in _MemoryMappedFiles.
            try
            {
                if (string.IsNullOrEmpty(FileName) || string.IsNullOrEmpty(Content)) throw new Exception("No file name or content was supplied");

                // Apart from lowercasing, FileName goes into the mutex name unchanged. File, by
                // contrast, turns '\' into '/'.
                try { _Mutex = Mutex.OpenExisting(@"Global\" + FileName.ToLower() + MemoryFile.EXT_MUTEX); }
                catch (Exception) { _Mutex = new Mutex(false, @"Global\" + FileName.ToLower() + MemoryFile.EXT_MUTEX); }

                if (_Mutex.WaitOne())
                {
                    // For "abc" with a two-character NewLine, _Size is 3 + 2 + 1 = 6 bytes. A
                    // non-ASCII character counts its UTF-8 length of two to four bytes.
                    long _Size = System.Text.Encoding.UTF8.GetByteCount(Content + System.Environment.NewLine) + 1; //The content, its new line and the '\0' that ends it
                    if (_MemoryMappedFiles.TryGetValue(FileName.ToLower(), out _MemoryMappedFile))
                        using (Stream _View = _MemoryMappedFile.CreateViewStream()) if (_View.Length < _Size && _MemoryMappedFiles.TryRemove(FileName.ToLower(), out _MemoryMappedFile)) _MemoryMappedFile.Dispose(); //Too small for this content: released, so that it is made again with room for it
                    // The key is the lowercased name, so names that differ only in case share one
                    // map. The factory runs only when no map is held; it then asks for exactly
                    // _Size bytes and names the map after the key plus ".mmf".
                    _MemoryMappedFile = _MemoryMappedFiles.GetOrAdd(FileName.ToLower(), x => System.IO.MemoryMappedFiles.MemoryMappedFile.CreateOrOpen(x + MemoryFile.EXT_MMF, _Size));
                    // A StreamWriter over a stream writes UTF-8 with no byte order mark, so the
                    // bytes written match the UTF-8 count in _Size. Each new view starts at offset
                    // 0, so every write overwrites from the beginning of the map.
                    _StreamWriter = new StreamWriter(_MemoryMappedFile.CreateViewStream());
                    _StreamWriter.WriteLine(Content);
                    _StreamWriter.Write('\0'); //Ends the content before whatever a longer earlier write left in the view
                    _StreamWriter.Close();
                }

                return true; //In case of a system error, any operation would assume the file has been updated, because the content of the file is unknown
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // Only the local reference is cleared; the map itself stays in _MemoryMappedFiles.
                _MemoryMappedFile = null;
                
                if (_Mutex != null) { _Mutex.ReleaseMutex(); _Mutex.Dispose(); } _Mutex = null;

                // The writer is still open here only when writing threw before the Close inside
                // the lock. Closing twice is harmless.
                if (_StreamWriter != null) { _StreamWriter.Close(); _StreamWriter.Dispose(); }
            }
        }
        /// <summary>
        /// Writes a string to a memory file, creating the file if not already exsting, overwriting the existing content
        /// </summary>
        /// <param name="FileName">The unique file name</param>
        /// <param name="Content">The string to be saved to the file</param>
        /// <returns></returns>
        public static async Task<bool> WriteAsync(string FileName, string Content)
        {
            // Task.Run keeps the blocking wait and the mutex on one pool thread.
            return await Task.Run(() => { return Write(FileName, Content); });
        }

        /// <summary>
        /// Writes an instance of an object to a memory file, creating the file if not alreadu exsting, overwriting the existing content
        /// </summary>
        /// <typeparam name="T">The type of the object to serialize and save to the file</typeparam>
        /// <param name="Data">The original instance of the specified type</param>
        /// <returns></returns>
        public static bool Write<T>(T Data)
        {
            try
            {
                // The map name comes from typeof(T), as in Read<T>. For example, Ns.Settings gives
                // ns.settings.mmf.
                if (Data == null) throw new Exception("No data submited");

                return MemoryFile.Write(typeof(T).FullName.ToLower(), Serialize<T>(Data));
            }
            catch (Exception)
            {
                return false;
            }
            finally { }
        }
        /// <summary>
        /// Writes an instance of an object to a memory file, creating the file if not alreadu exsting, overwriting the existing content
        /// </summary>
        /// <typeparam name="T">The type of the object to serialize and save to the file</typeparam>
        /// <param name="Data">The original instance of the specified type</param>
        /// <returns></returns>
        public static async Task<bool> WriteAsync<T>(T Data)
        {
            return await Task.Run(() => { return Write<T>(Data); });
        }
        #endregion

        #region READ
        /// <summary>
        /// Returns the text last stored under FileName by Write. Returns null for a null name, for
        /// a missing map and for any other failure, whereas File.Read returns an empty string.
        /// </summary>
        public static string Read(string FileName)
        {
            Mutex _Mutex = null;
            StreamReader _StreamReader = null;
            try
            {
                try { _Mutex = Mutex.OpenExisting(@"Global\" + FileName.ToLower() + MemoryFile.EXT_MUTEX); }
                catch (Exception) { _Mutex = new Mutex(false, @"Global\" + FileName.ToLower() + MemoryFile.EXT_MUTEX); }

                if (_Mutex.WaitOne())
                {
                    // The map is opened by name, so a read succeeds only while some process still
                    // holds it open, for example the writer through _MemoryMappedFiles. Otherwise
                    // OpenExisting throws and null is returned. Disposing this handle does not
                    // affect the writer's map.
                    using (System.IO.MemoryMappedFiles.MemoryMappedFile _MemoryMappedFile = System.IO.MemoryMappedFiles.MemoryMappedFile.OpenExisting(FileName.ToLower() + MemoryFile.EXT_MMF))
                    {
                        _StreamReader = new StreamReader(_MemoryMappedFile.CreateViewStream());
                        // Write always ends the content with NewLine and then '\0'. Text after the
                        // first '\0' is what an earlier, longer write left behind. Content that
                        // itself contains '\0' is cut off at that point.
                        String Content = _StreamReader.ReadToEnd().Split('\0')[0];
                        // This strips the NewLine that Write appended. With a two-character
                        // NewLine, "abc\r\n" becomes "abc".
                        Content = Content.Substring(0, Content.Length - System.Environment.NewLine.Length);
                        return Content;
                    }
                }
                else { return null; }
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (_Mutex != null) { _Mutex.ReleaseMutex(); _Mutex.Dispose(); } _Mutex = null;

                if (_StreamReader != null) { _StreamReader.Close(); _StreamReader.Dispose(); }
            }
        }
        public static async Task<string> ReadAsync(string FileName)
        {
            return await Task.Run(() => { return Read(FileName); });
        }

        public static T Read<T>()
        {
            try
            {
                // Any exception, including one from Deserialize on a null result from Read, gives
                // default(T).
                return MemoryFile.Deserialize<T>(MemoryFile.Read(typeof(T).FullName.ToLower()));
            }
            catch (Exception)
            {
                return default(T);
            }
            finally { }
        }
        public static async Task<T> ReadAsync<T>()
        {
            return await Task.Run(() => { return Read<T>(); });
        }
        #endregion

        #endregion

    }

    /// <summary>
    /// Provides a set of convenient functions to manage directories and files
    /// </summary>
    public class Scan : BaseClass
    {
        #region CONSTRUCTORS
        /// <summary>
        /// Default constructors
        /// </summary>
        public Scan() : base()
        {
            try
            {
            }
            catch (Exception)
            {
                Debugger.Break();
            }
            finally { }
        }
        #endregion
    }

    /// <summary>
    /// Provides a set of convenient functions to manage Xml files
    /// </summary>
    public class Xml : BaseClass
    {
        #region CONSTRUCTORS
        /// <summary>
        /// Default constructor
        /// </summary>
        public Xml() : base()
        {
            try
            {
            }
            catch (Exception)
            {
            }
            finally { }
        }
        #endregion

        #region STATIC
        /// <summary>
        /// Alternative to System.IO.File.Write function with mutex lock acquired for current file operation
        /// </summary>
        /// <param name="FileName">File name to be written
        /// <param name="Content">Content to be written to file
        /// <param name="Path">Optional destination path, if leaved empty file will be written at application path
        /// <param name="Append">Optional overwrite flag, will append stream if is set to True, otherwise will overwrite the file
        /// <param name="WriteLine">Optional write line flag, will call SteramWriter.WriteLine(Content) if set to True, otherwise will call SteramWriter.Write(Content) 
        /// <param name="Encoding">Optional encoding param, will set the encoding to be written to file if not set to null - otherwise Unicode encoding will be used
        /// <returns>Bolean flag - True on Sucess / False on File Write Error
        /// <remarks>
        /// Version 1.0.0.0 - All possible file errors are caught and logged to the local sw host
        /// </remarks>
        public static Boolean Write(String FileName, String Content, String Path = "", Boolean Append = true, Boolean WriteLine = false, System.Text.Encoding Encoding = null)
        {
            Mutex _Mutex = null;

            // Uses File.EXT_MUTEX, so this blocks File operations on the same name and is blocked
            // by them. There is no Overwrite step; with Append false the file is truncated when
            // the stream opens.
            try
            {
                //Parameters check
                if (String.IsNullOrEmpty(FileName) || String.IsNullOrEmpty(Content)) throw new Exception("No file name or content was supplied");

                //Sychronization
                try { _Mutex = Mutex.OpenExisting(@"Global\" + FileName.ToLower().Replace('\\', '/') + File.EXT_MUTEX); }
                catch (Exception) { _Mutex = new Mutex(false, @"Global\" + FileName.ToLower().Replace('\\', '/') + File.EXT_MUTEX); }

                // Encoding.Unicode is UTF-16 little-endian. Like UTF-8, it gets a byte order mark
                // on a new file, so File.Read, whose default is UTF-8, still decodes it.
                if (_Mutex.WaitOne())
                {
                    //Write the content
                    using (StreamWriter _StreamWriter = new StreamWriter(String.IsNullOrEmpty(Path) ? Environment.AppPath(FileName) : System.IO.Path.Combine(Path, FileName), Append, Encoding ?? System.Text.Encoding.Unicode))
	                {
                        _StreamWriter.AutoFlush = true;
                        if (WriteLine) _StreamWriter.WriteLine(Content);
                        else _StreamWriter.Write(Content);
                        _StreamWriter.Flush();
                        _StreamWriter.Close();
                    }
                }
 
                return true; //In case or a system error, any operation would assume the file has been updated, bacause the content of the file is unknown
            }
            catch (Exception ex)
            { 
                using (StreamWriter _StreamWriter = new StreamWriter(Environment.AppPath(@"com.galnotia.sw.atomicerror.log"), true))
                {
                    _StreamWriter.WriteLine(@"- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -"); 
                    _StreamWriter.WriteLine(@"LOCATION       : com.galnotia.sw.core.io"); 
                    _StreamWriter.WriteLine(@"CLASS          : File()"); 
                    _StreamWriter.WriteLine(@"METHOD         : Write(String FileName, String Content, String Path = """", Boolean Append = true, Boolean WriteLine = false, System.Text.Encoding Encoding = null)"); 
                    _StreamWriter.WriteLine(@"TIMESTAMP UTC  : " + DateTime.UtcNow.ToString()); 
                    _StreamWriter.WriteLine(@"ERROR MSG      : " + ex.Message); 
                    _StreamWriter.WriteLine(@"ERROR STACK    :"); 
                    _StreamWriter.WriteLine(@"- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -"); 
                    _StreamWriter.WriteLine(@""); 
                    // ex.ToString() writes the exception type, message, inner exceptions and stack
                    // trace under the ERROR STACK header.
                    _StreamWriter.WriteLine(ex.ToString());
                    _StreamWriter.WriteLine(@""); 
                    _StreamWriter.WriteLine(@"- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -"); 
                    _StreamWriter.WriteLine(@"END OF ERROR"); 
                    _StreamWriter.WriteLine(@"- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -"); 
                    _StreamWriter.WriteLine(@""); 
                    _StreamWriter.WriteLine(@""); 
                    _StreamWriter.WriteLine(@""); 
                    _StreamWriter.Flush();
                    _StreamWriter.Close();
                }
 
                return false;
            }
            finally
            {
                if (_Mutex != null) { _Mutex.ReleaseMutex(); _Mutex.Dispose(); }
            }
        }

        /// <summary>
        /// Async file write
        /// </summary>
        /// <param name="FileName">File name to be written
        /// <param name="Content">Content to be written to file
        /// <param name="Path">Optional destination path, if leaved empty file will be written at application path
        /// <param name="Append">Optional overwrite flag, will append stream if is set to True, otherwise will overwrite the file
        /// <param name="WriteLine">Optional write line flag, will call SteramWriter.WriteLine(Content) if set to True, otherwise will call SteramWriter.Write(Content) 
        /// <param name="Encoding">Optional encoding param, will set the encoding to be written to file if not set to null - otherwise Unicode encoding will be used
        /// <returns>Bolean flag - True on Sucess / False on File Write Error
        /// <remarks>
        /// Version 1.0.0.0 - All possible file errors are caught and logged to the local sw host
        /// </remarks>
        public static async System.Threading.Tasks.Task<Boolean> WriteAsync(String FileName, String Content, String Path = "", Boolean Append = true, Boolean WriteLine = false, System.Text.Encoding Encoding = null)
        {
            Mutex _Mutex = null;

            try
            {
                //Parameters check
                if (String.IsNullOrEmpty(FileName) || String.IsNullOrEmpty(Content)) throw new Exception("No file name or content was supplied");

                //Sychronization
                try { _Mutex = Mutex.OpenExisting(@"Global\" + FileName.ToLower().Replace('\\', '/') + File.EXT_MUTEX); }
                catch (Exception) { _Mutex = new Mutex(false, @"Global\" + FileName.ToLower().Replace('\\', '/') + File.EXT_MUTEX); }

                if (_Mutex.WaitOne())
                {
                    //Write the content
                    using (StreamWriter _StreamWriter = new StreamWriter(String.IsNullOrEmpty(Path) ? Environment.AppPath(FileName) : System.IO.Path.Combine(Path, FileName), Append, Encoding ?? System.Text.Encoding.Unicode))
                    {
                        _StreamWriter.AutoFlush = true;
                        // Blocking waits keep the mutex on one thread, as in File.WriteAsync.
                        if (WriteLine) _StreamWriter.WriteLineAsync(Content).Wait();
                        else _StreamWriter.WriteAsync(Content).Wait();
                        _StreamWriter.FlushAsync().Wait();
                        _StreamWriter.Close();
                    }
                }

                return true; //In case or a system error, any operation would assume the file has been updated, bacause the content of the file is unknown
            }
            catch (Exception ex)
            {
                using (StreamWriter _StreamWriter = new StreamWriter(Environment.AppPath(@"com.galnotia.sw.atomicerror.log"), true))
                {
                    _StreamWriter.WriteLine(@"- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -");
                    _StreamWriter.WriteLine(@"LOCATION       : com.galnotia.sw.core.io");
                    _StreamWriter.WriteLine(@"CLASS          : File()");
                    _StreamWriter.WriteLine(@"METHOD         : WriteAsync(String FileName, String Content, String Path = """", Boolean Append = true, Boolean WriteLine = false, System.Text.Encoding Encoding = null)");
                    _StreamWriter.WriteLine(@"TIMESTAMP UTC  : " + DateTime.UtcNow.ToString());
                    _StreamWriter.WriteLine(@"ERROR MSG      : " + ex.Message);
                    _StreamWriter.WriteLine(@"ERROR STACK    :");
                    _StreamWriter.WriteLine(@"- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -");
                    _StreamWriter.WriteLine(@"");
                    _StreamWriter.WriteLine(ex.ToString());
                    _StreamWriter.WriteLine(@"");
                    _StreamWriter.WriteLine(@"- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -");
                    _StreamWriter.WriteLine(@"END OF ERROR");
                    _StreamWriter.WriteLine(@"- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -");
                    _StreamWriter.WriteLine(@"");
                    _StreamWriter.WriteLine(@"");
                    _StreamWriter.WriteLine(@"");
                    _StreamWriter.Flush();
                    _StreamWriter.Close();
                }

                return false;
            }
            finally
            {
                if (_Mutex != null) { _Mutex.ReleaseMutex(); _Mutex.Dispose(); }
            }
        }
        
        /// <summary>
        /// Alternative to System.IO.File.Read function with mutex lock acquired for current file operation
        /// </summary>
        /// <param name="FileName">File name to be read
        /// <param name="Path">Optional destination path, if leaved empty file will be read at application path
        /// <param name="Encoding">Optional encoding param, will set the encoding to be read from file if not set to null - otherwise Unicode encoding will be used
        /// <returns>String - The file content
        public static String Read(String FileName, String Path = "", System.Text.Encoding Encoding = null)
        {
            Mutex _Mutex = null;

            try
            {
                //Parameters check
                if (String.IsNullOrEmpty(FileName)) throw new Exception("No file name was supplied");
                // A missing file throws before any lock is taken and yields String.Empty. Unlike
                // Write, failures here are not logged.
                if (!System.IO.File.Exists(String.IsNullOrEmpty(Path) ? Environment.AppPath(FileName) : System.IO.Path.Combine(Path, FileName))) throw new Exception("The file doesn't exist");

                //Sychronization
                try { _Mutex = Mutex.OpenExisting(@"Global\" + FileName.ToLower().Replace('\\', '/') + File.EXT_MUTEX); }
                catch (Exception) { _Mutex = new Mutex(false, @"Global\" + FileName.ToLower().Replace('\\', '/') + File.EXT_MUTEX); }

                if (_Mutex.WaitOne())
                {
                    using (StreamReader _StreamReader = new StreamReader(String.IsNullOrEmpty(Path) ? Environment.AppPath(FileName) : System.IO.Path.Combine(Path, FileName), Encoding ?? System.Text.Encoding.Unicode))
                    {
                        return _StreamReader.ReadToEnd();
                    }
                }
                else { return String.Empty; }
            }
            catch (Exception)
            {
                return String.Empty;
            }
            finally
            {
                if (_Mutex != null) { _Mutex.ReleaseMutex(); _Mutex.Dispose(); }
            }
        }

        /// <summary>
        /// Alternative to System.IO.File.ReadAsync function with mutex lock acquired for current file operation
        /// </summary>
        /// <param name="FileName">File name to be read
        /// <param name="Path">Optional destination path, if leaved empty file will be read at application path
        /// <param name="Encoding">Optional encoding param, will set the encoding to be read from file if not set to null - otherwise Unicode encoding will be used
        /// <returns>String - The file content
        public static async System.Threading.Tasks.Task<String> ReadAsync(String FileName, String Path = "", System.Text.Encoding Encoding = null)
        {
            Mutex _Mutex = null;

            try
            {
                //Parameters check
                if (String.IsNullOrEmpty(FileName)) throw new Exception("No file name was supplied");
                if (!System.IO.File.Exists(String.IsNullOrEmpty(Path) ? Environment.AppPath(FileName) : System.IO.Path.Combine(Path, FileName))) throw new Exception("The file doesn't exist");

                //Sychronization
                try { _Mutex = Mutex.OpenExisting(@"Global\" + FileName.ToLower().Replace('\\', '/') + File.EXT_MUTEX); }
                catch (Exception) { _Mutex = new Mutex(false, @"Global\" + FileName.ToLower().Replace('\\', '/') + File.EXT_MUTEX); }

                if (_Mutex.WaitOne())
                {
                    using (StreamReader _StreamReader = new StreamReader(String.IsNullOrEmpty(Path) ? Environment.AppPath(FileName) : System.IO.Path.Combine(Path, FileName), Encoding ?? System.Text.Encoding.Unicode))
                    {
                        // Blocking on the read keeps the method on the thread that owns the mutex,
                        // so the finally can release it; an await here could resume elsewhere.
                        return _StreamReader.ReadToEndAsync().Result;
                    }
                }
                else { return String.Empty; }
            }
            catch (Exception)
            {
                return String.Empty;
            }
            finally
            {
                if (_Mutex != null) { _Mutex.ReleaseMutex(); _Mutex.Dispose(); }
            }
        }

        public static bool ConfigWrite<T>(T Entity)
        {
            try
            {
                if (Entity == null) throw new Exception("No object was supplied");

                // Uses the same file name scheme as File.ConfigWrite, but defaults to UTF-16. Byte
                // order mark detection lets either class read what the other wrote. Append false
                // replaces the file.
                return Write(Entity.GetType().FullName.ToLower() + ".acfg", Serialize(Entity), "", false, false, null);
            }
            catch (Exception)
            {
                return false;
            }
            finally { }
        }

        public static async Task<bool> ConfigWriteAsync<T>(T Entity)
        {
            try
            {
                if (Entity == null) throw new Exception("No object was supplied");

                return await WriteAsync(Entity.GetType().FullName.ToLower() + ".acfg", await SerializeAsync(Entity), "", false, false, null);
            }
            catch (Exception)
            {
                return false;
            }
            finally { }
        }

        public static T ConfigRead<T>()
        {
            try
            {
                // The file name comes from typeof(T), whereas ConfigWrite names the file after the
                // runtime type of the instance.
                return Deserialize<T>(Read(typeof(T).FullName.ToLower() + ".acfg"));
            }
            catch (Exception)
            {
                return default(T);
            }
            finally { }
        }

        public static async Task<T> ConfigReadAsync<T>()
        {
            try
            {
                return await DeserializeAsync<T>(await ReadAsync(typeof(T).FullName.ToLower() + ".acfg"));
            }
            catch (Exception)
            {
                return default(T);
            }
            finally { }
        }

        /// <summary>
        /// File delete
        /// </summary>
        /// <param name="FileName">The name of the file to be deleted. Supports fully qualified path</param>
        /// <returns>True on success. False on failure</returns>
        public static bool Delete(string FileName)
        {
            try
            {
                if (string.IsNullOrEmpty(FileName)) throw new Exception("No file name was supplied");
                if (!System.IO.File.Exists(FileName)) throw new Exception("Source file " + FileName + " does not exist. Delete failed.");

                System.IO.File.Delete(FileName);

                return !System.IO.File.Exists(FileName);
            }
            catch (Exception)
            {
                return false;
            }
            finally { }
        }

        public static async Task<bool> DeleteAsync(string FileName)
        {
            try
            {
                return await Task.Run(() =>
                {
                    return Delete(FileName);
                });
            }
            catch (Exception)
            {
                return false;
            }
            finally { }
        }

        /// <summary>
        /// File copy
        /// </summary>
        /// <param name="FileNameSource">The name of the file to be copied. Supports fully qualified path</param>
        /// <param name="FileNameDestination">The name of the destination file. Supports fully qualified path</param>
        /// <returns>True on success. False on failure</returns>
        public static bool Copy(string FileNameSource, string FileNameDestination)
        {
            try
            {
                if (string.IsNullOrEmpty(FileNameSource) || string.IsNullOrEmpty(FileNameDestination)) throw new Exception("Both source and destination file parameters must be supplied");
                if (!System.IO.File.Exists(FileNameSource)) throw new Exception("Source file " + FileNameSource + " does not exist. Copy failed.");

                System.IO.File.Copy(FileNameSource, FileNameDestination, true);

                return System.IO.File.Exists(FileNameDestination);
            }
            catch (Exception)
            {
                return false;
            }
            finally { }
        }

        /// <summary>
        /// File copy - awaitable
        /// </summary>
        /// <param name="FileNameSource">The name of the file to be copied. Supports fully qualified path</param>
        /// <param name="FileNameDestination">The name of the destination file. Supports fully qualified path</param>
        /// <returns>True on success. False on failure</returns>
        public static async Task<bool> CopyAsync(string FileNameSource, string FileNameDestination)
        {
            try
            {
                return await Task.Run(() =>
                {
                    return Copy(FileNameSource, FileNameDestination);
                });
            }
            catch (Exception)
            {
                return false;
            }
            finally { }
        }

        /// <summary>
        /// File data safe move. The function will substite the destination file of data, if exists, and move the new data to the new position
        /// </summary>
        /// <param name="FileNameSource">Source file</param>
        /// <param name="FileNameDestination">Destination file</param>
        /// <returns>True on success. False on failure</returns>
        public static bool Move(string FileNameSource, string FileNameDestination)
        {
            try
            {
                if (string.IsNullOrEmpty(FileNameSource) || string.IsNullOrEmpty(FileNameDestination)) throw new Exception("Both source and destination file parameters must be supplied");
                if (!System.IO.File.Exists(FileNameSource)) throw new Exception("Source file " + FileNameSource + " does not exist. Move failed.");

                //Delete the destination file if exists
                if (System.IO.File.Exists(FileNameDestination)) System.IO.File.Delete(FileNameDestination);

                System.IO.File.Move(FileNameSource, FileNameDestination);

                return System.IO.File.Exists(FileNameDestination);
            }
            catch (Exception)
            {
                return false;
            }
            finally { }
        }

        /// <summary>
        /// File data safe move. The function will substite the destination file of data, if exists, and move the new data to the new position
        /// </summary>
        /// <param name="FileNameSource">Source file</param>
        /// <param name="FileNameDestination">Destination file</param>
        /// <returns>True on success. False on failure</returns>
        public static async Task<bool> MoveAsync(string FileNameSource, string FileNameDestination)
        {
            try
            {
                return await Task.Run(() =>
                {
                    return Move(FileNameSource, FileNameDestination);
                });
            }
            catch (Exception)
            {
                return false;
            }
            finally { }
        }

        /// <summary>
        /// File log rotate
        /// </summary>
        /// <param name="FileName">The file to be rotated</param>
        /// <param name="ShadowCopies">The number of shadow copies file copies to be maintained</param>
        /// <returns>True on success. False on failure</returns>
        public static bool Rotate(string FileName, int ShadowCopies)
        {
            try
            {
                if (string.IsNullOrEmpty(FileName)) throw new Exception("No file name was supplied");
                if (ShadowCopies < 1) throw new Exception("Shadow copies must be greater/equal 1");

                if (System.IO.File.Exists(FileName))
                {
                    //Delete the last one
                    if (System.IO.File.Exists(FileName + "." + ShadowCopies.ToString())) System.IO.File.Delete(FileName + "." + ShadowCopies.ToString());

                    //Rename the intermediary copies - in backward order
                    for (Int32 i = ShadowCopies - 1; i > 0; i--)
                    {
                        // As in File.Rotate, renames run from the highest number down, so each
                        // target name is free.
                        if (System.IO.File.Exists(FileName + "." + i.ToString())) System.IO.File.Move(FileName + "." + i.ToString(), FileName + "." + (i + 1).ToString());
                    }

                    //Make the main copy the shadow copy
                    if (System.IO.File.Exists(FileName))
                    {
                        System.IO.File.Move(FileName, FileName + "." + 1.ToString());

                        System.IO.File.Delete(FileName);
                    }

                    return true;
                }
                else throw new Exception("File name " + FileName + " doesnt exist. Rotation not possible.");
            }
            catch (Exception)
            {
                return false;
            }
            finally { }
        }

        /// <summary>
        /// File log rotate
        /// </summary>
        /// <param name="FileName">The file to be rotated</param>
        /// <param name="ShadowCopies">The number of shadow copies file copies to be maintained</param>
        /// <returns>True on success. False on failure</returns>
        public static async Task<bool> RotateAsync(string FileName, int ShadowCopies)
        {
            try
            {
                return await Task.Run(() =>
                {
                    return Rotate(FileName, ShadowCopies);
                });
            }
            catch (Exception)
            {
                return false;
            }
            finally { }
        }

        #endregion
    }
}
