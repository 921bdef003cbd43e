/*
 * Finds a key in a semicolon-separated key=value string and returns its trimmed value, or an empty
 * string on any failure; the async form runs the same lookup on the thread pool.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace com.galnotia.sw.core.system.data
{
    public static class ConnectionStringParser
    {
        public static async Task<String> GetKeyValueAsync(String ConnectionString, String Key)
        {
            return await Task.Run(() => { return GetKeyValue(ConnectionString, Key); });
        }

        public static String GetKeyValue(String ConnectionString, String Key)
        {
            try
            {
                if (String.IsNullOrWhiteSpace(ConnectionString) || String.IsNullOrWhiteSpace(Key)) throw new ArgumentException("Wrong parameter received");

                string[] Pairs = ConnectionString.Trim().Split(';');

                // Key matching ignores case and surrounding spaces; a key present twice makes
                // SingleOrDefault throw, so the result is empty.
                String Pair = Pairs.SingleOrDefault(x => x.Split('=')[0].Trim().Equals(Key.Trim(), StringComparison.InvariantCultureIgnoreCase));

                if ((Pair == null) || (Pair?.Length <= 0)) throw new ArgumentException(String.Format("The Key Value ({0}) could not be found", Key));

                // Splitting only at the first '=' keeps values that contain '=': "Pwd=a=b" gives
                // "a=b".
                return Pair.Split(new[] { '=' }, 2)[1].Trim();
            }
            catch (Exception)
            {
                return String.Empty;
            }

        }
    }
}
