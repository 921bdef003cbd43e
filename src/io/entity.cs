/*
 * Saves an object of type T to a file and loads it back, using BaseClass serialization and the
 * File helper in this namespace. Every method builds the file name the same way: the given name,
 * or the lowercased full type name if none is given, plus an extension that defaults to ".ajson".
 * Errors are not thrown to the caller: writes return false and reads return default(T).
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using Newtonsoft.Json;

namespace com.galnotia.sw.core.system.io
{
    public class Entity : BaseClass
    {
        public Entity() 
        {
            try { }
            catch (Exception) { }
            finally { }
        }

        /// <summary>
        /// A null Entity raises an exception so that it reaches the same catch as file or
        /// serialization errors and returns false.
        /// </summary>
        public static bool Write<T>(T Entity, string FileName = "", string Path = "", string FileExtension = "")
        {
            try
            {
                if (Entity == null) throw new Exception("No Entity was supplied");
                // FileName is tested with IsNullOrEmpty but the extension with IsNullOrWhiteSpace.
                // A name of only spaces is used as given, while an extension of only spaces falls
                // back to ".ajson". For example, T = My.Order with no arguments gives
                // "my.order.ajson".
                if (string.IsNullOrEmpty(FileName))
                    return File.Write(typeof(T).FullName.ToLower() + (string.IsNullOrWhiteSpace(FileExtension) ? ".ajson" : "." + FileExtension), BaseClass.Serialize<T>(Entity), Path, false, false, null, true);
                else
                    return File.Write(FileName + (string.IsNullOrWhiteSpace(FileExtension) ? ".ajson" : "." + FileExtension), BaseClass.Serialize<T>(Entity), Path, false, false, null, true);
            }
            catch (Exception) { return false; }
            finally { }
        }

        public static async Task<bool> WriteAsync<T>(T Entity, string FileName = "", string Path = "", string FileExtension = "")
        {
            try
            {
                if (Entity == null) throw new Exception("No Entity was supplied");
                if (string.IsNullOrEmpty(FileName))
                    return await File.WriteAsync(typeof(T).FullName.ToLower() + (string.IsNullOrWhiteSpace(FileExtension) ? ".ajson" : "." + FileExtension), await BaseClass.SerializeAsync<T>(Entity), Path, false, false, null, true);
                else
                    return await File.WriteAsync(FileName + (string.IsNullOrWhiteSpace(FileExtension) ? ".ajson" : "." + FileExtension), await BaseClass.SerializeAsync<T>(Entity), Path, false, false, null, true);
            }
            catch (Exception) { return false; }
            finally { }
        }

        /// <summary>
        /// Any failure returns default(T), so a caller cannot tell a missing or unreadable file
        /// from a stored null or zero.
        /// </summary>
        public static T Read<T>(string FileName = "", string Path = "", string FileExtension = "")
        {
            try
            {
                if (string.IsNullOrEmpty(FileName))
                    return BaseClass.Deserialize<T>(File.Read(typeof(T).FullName.ToLower() + (string.IsNullOrWhiteSpace(FileExtension) ? ".ajson" : "." + FileExtension), Path, null));
                else
                    return BaseClass.Deserialize<T>(File.Read(FileName + (string.IsNullOrWhiteSpace(FileExtension) ? ".ajson" : "." + FileExtension), Path, null));
            }
            catch (Exception) { return default(T); }
            finally { }
        }

        /// <summary>
        /// The file read is awaited before deserializing, and an exception in either step returns
        /// default(T).
        /// </summary>
        public static async Task<T> ReadAsync<T>(string FileName = "", string Path = "", string FileExtension = "")
        {
            try
            {
                if (string.IsNullOrEmpty(FileName))
                    return await BaseClass.DeserializeAsync<T>(await File.ReadAsync(typeof(T).FullName.ToLower() + (string.IsNullOrWhiteSpace(FileExtension) ? ".ajson" : "." + FileExtension), Path, null));
                else
                    return await BaseClass.DeserializeAsync<T>(await File.ReadAsync(FileName + (string.IsNullOrWhiteSpace(FileExtension) ? ".ajson" : "." + FileExtension), Path, null));
            }
            catch (Exception) { return default(T); }
            finally { }
        }
    }
}
