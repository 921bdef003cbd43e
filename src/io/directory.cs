/*
 * Creates and deletes a directory while holding a machine-wide named mutex derived from the
 * directory name, so processes using the same name wait for one another. Each method catches
 * exceptions, appends a report to an error log and returns false, and releases and disposes the
 * mutex in finally. The async variants run the blocking methods on the thread pool.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace com.galnotia.sw.core.system.io
{
    /// <summary>
    /// Its name hides System.IO.Directory for code in this namespace, which is why the framework
    /// class is spelled System.IO.Directory here and in DataProvider.
    /// </summary>
    public class Directory : BaseClass
    {
        /// <summary>
        /// Extension of the name of the mutex used on the directory input/output operations.
        /// Mutex is a sync object that allows mutual exclusion by a type of thread
        /// against access-control to a particular resource, in this case the directory
        /// resource is exclusively interesting.
        /// </summary>
        private const string EXT_MUTEX = ".directory.mutex";

        public Directory()
        {
            try { }
            catch (Exception) { }
            finally { }
        }

        public static bool Create(string DirectoryName, string UnderlyingPath = "")
        {
            Mutex DirectoryLock = null;

            try
            {
                if (string.IsNullOrEmpty(DirectoryName))
                    throw new Exception("No DirectoryName received");

                // The name is lowercased and its backslashes become slashes, because a backslash
                // after Global\ is read as a namespace separator. For example, "Data\In" locks
                // Global\data/in.directory.mutex. Only DirectoryName forms the name, so the same
                // name under different UnderlyingPath values shares one lock. If opening fails, a
                // new unowned mutex is created.
                try { DirectoryLock = Mutex.OpenExisting(@"Global\" + DirectoryName.ToLower().Replace('\\', '/') + EXT_MUTEX); }
                catch (Exception) { DirectoryLock = new Mutex(false, @"Global\" + DirectoryName.ToLower().Replace('\\', '/') + EXT_MUTEX); }

                // WaitOne without a timeout blocks until the mutex is acquired.
                if (DirectoryLock.WaitOne())
                {
                    // CreateDirectory also creates missing parents and does not fail when the
                    // directory already exists.
                    var _Directory = System.IO.Directory.CreateDirectory(string.IsNullOrWhiteSpace(UnderlyingPath) ? DirectoryName : Path.Combine(UnderlyingPath, DirectoryName));
                    return _Directory.Exists;
                }

                return true;
            }
            catch (Exception ErrorException)
            {
                // Reports are appended, not overwritten, to the file at the path
                // Environment.AppPath returns for this name. Each report holds the method, the UTC
                // time, the message and the full exception text.
                using (StreamWriter _StreamWriter = new StreamWriter(Environment.AppPath("com.galnotia.sw.atomicerror.log"), true))
                {
                    _StreamWriter.WriteLine("- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -");
                    _StreamWriter.WriteLine("LOCATION       : com.galnotia.sw.core.io");
                    _StreamWriter.WriteLine("CLASS          : Directory()");
                    _StreamWriter.WriteLine("METHOD         : Create(String DirectoryName, String UnderlyingPath = \"\")");
                    _StreamWriter.WriteLine("TIMESTAMP UTC  : " + DateTime.UtcNow.ToString());
                    _StreamWriter.WriteLine("ERROR MSG      : " + ErrorException.Message);
                    _StreamWriter.WriteLine("ERROR STACK    :");
                    _StreamWriter.WriteLine("- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -");
                    _StreamWriter.WriteLine("");
                    _StreamWriter.WriteLine(ErrorException.ToString());
                    _StreamWriter.WriteLine("");
                    _StreamWriter.WriteLine("- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -");
                    _StreamWriter.WriteLine("END OF ERROR");
                    _StreamWriter.WriteLine("- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -");
                    _StreamWriter.WriteLine("");_StreamWriter.WriteLine("");_StreamWriter.WriteLine("");
                    _StreamWriter.Flush();
                    _StreamWriter.Close();
                }

                return false;
            }
            finally
            {
                if (DirectoryLock != null) 
                { 
                    // The mutex is released before disposal so waiting processes can acquire it
                    // before this handle closes.
                    DirectoryLock.ReleaseMutex();
                    DirectoryLock.Dispose();
                }

                DirectoryLock = null;
            }
        }

        public static async Task<bool> CreateAsync(string DirectoryName, string UnderlyingPath = "")
        {
            // The blocking Create, mutex wait included, runs on a thread pool thread.
            return await Task.Run(() => { return Directory.Create(DirectoryName, UnderlyingPath); });
        }

        public static bool Delete(string DirectoryName, string UnderlyingPath = "", bool Recursive = true)
        {
            Mutex DirectoryLock = null;

            try
            {
                if (string.IsNullOrEmpty(DirectoryName))
                    throw new Exception("No DirectoryName received");

                try { DirectoryLock = Mutex.OpenExisting(@"Global\" + DirectoryName.ToLower().Replace('\\', '/') + EXT_MUTEX); }
                catch (Exception) { DirectoryLock = new Mutex(false, @"Global\" + DirectoryName.ToLower().Replace('\\', '/') + EXT_MUTEX); }

                if (DirectoryLock.WaitOne())
                {
                    var _Directory = new DirectoryInfo(string.IsNullOrWhiteSpace(UnderlyingPath) ? DirectoryName : Path.Combine(UnderlyingPath, DirectoryName));
                    // Deleting only when present makes a missing directory a no-op. With Recursive
                    // true the contents go too; with false a non-empty directory throws
                    // IOException, which is logged and returns false.
                    if (_Directory.Exists)
                        _Directory.Delete(Recursive);

                    return _Directory.Exists;
                }

                return true;
            }
            catch (Exception ErrorException)
            {
                using (StreamWriter _StreamWriter = new StreamWriter(Environment.AppPath("com.galnotia.sw.atomicerror.log"), true))
                {
                    _StreamWriter.WriteLine("- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -");
                    _StreamWriter.WriteLine("LOCATION       : com.galnotia.sw.core.io");
                    _StreamWriter.WriteLine("CLASS          : Directory()");
                    _StreamWriter.WriteLine("METHOD         : Delete(String DirectoryName, String UnderlyingPath = \"\", Boolean Recursive = true)");
                    _StreamWriter.WriteLine("TIMESTAMP UTC  : " + DateTime.UtcNow.ToString());
                    _StreamWriter.WriteLine("ERROR MSG      : " + ErrorException.Message);
                    _StreamWriter.WriteLine("ERROR STACK    :");
                    _StreamWriter.WriteLine("- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -");
                    _StreamWriter.WriteLine("");
                    _StreamWriter.WriteLine(ErrorException.ToString());
                    _StreamWriter.WriteLine("");
                    _StreamWriter.WriteLine("- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -");
                    _StreamWriter.WriteLine("END OF ERROR");
                    _StreamWriter.WriteLine("- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -");
                    _StreamWriter.WriteLine("");_StreamWriter.WriteLine("");_StreamWriter.WriteLine("");
                    _StreamWriter.Flush();
                    _StreamWriter.Close();
                }

                return false;
            }
            finally 
            {
                if (DirectoryLock != null) 
                { 
                    DirectoryLock.ReleaseMutex();
                    DirectoryLock.Dispose();
                }

                DirectoryLock = null;
            }
        }

        /// <summary>
        /// The blocking Delete, mutex wait included, runs on a thread pool thread.
        /// </summary>
        public static async Task<bool> DeleteAsync(string DirectoryName, string UnderlyingPath = "", bool Recursive = true)
        {
            return await Task.Run(() => { return Directory.Delete(DirectoryName, UnderlyingPath, Recursive); });
        }
    }
}
