/*
 * Computes MD5 digests on a thread-pool task. The string overload encodes its input as UTF-8 and
 * passes it to the byte overload, which returns the 16-byte hash.
 */
using System;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace com.galnotia.sw.core.system.security.cryptography
{
    public class MD5 : BaseClass
    {
        public MD5()
        {

        }

        public static async Task<byte[]> CreateAsync(string Input)
        {
            // A null string throws here, before the guarded task runs.
            return await CreateAsync(System.Text.Encoding.UTF8.GetBytes(Input));
        }

        public static async Task<byte[]> CreateAsync(byte[] Input)
        {
            return await Task.Run(() =>
            {
                try
                {
                    using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
                    {
                        return md5.ComputeHash(Input);
                    }
                }
                catch (Exception)
                {
                    // Any exception, such as a null byte array, returns null instead of a hash, so
                    // callers must check for it.
                    return null;
                }
            });           
        }
    }
}
