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

                string[] rc = ConnectionString.Trim().Split(';');

                String val = rc.SingleOrDefault(x => x.Split('=')[0].Trim().Equals(Key.Trim(), StringComparison.InvariantCultureIgnoreCase));

                if ((val == null) || (val?.Length <= 0)) throw new ArgumentException(String.Format("The Key Value ({0}) could not be found", Key));

                String RealVal = rc.SingleOrDefault(x => x.Split('=')[0].Trim().Equals(Key.Trim(), StringComparison.InvariantCultureIgnoreCase));

                if (String.IsNullOrWhiteSpace(RealVal))throw new ArgumentException(String.Format("The Key Value ({0}) could not be found", Key));

                return RealVal.Split(new[] { '=' }, 2)[1].Trim();
            }
            catch (Exception)
            {
                return String.Empty;
            }

        }
    }
}
