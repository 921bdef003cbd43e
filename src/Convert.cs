using System;
using System.Threading.Tasks;

namespace com.galnotia.sw.core.system {
    /// <summary>
    /// HELP: <para></para>
    /// <para><see cref="ToInt32"/> https://learn.microsoft.com/en-us/dotnet/api/system.convert.toint32?view=netframework-4.8</para>
    /// <para><see cref="ToInt64"/> https://learn.microsoft.com/en-us/dotnet/api/system.convert.toint64?view=netframework-4.8</para>
    /// <para><see cref="ToDecimal"/> https://learn.microsoft.com/en-us/dotnet/api/system.convert.todecimal?view=netframework-4.8</para>
    /// <para><see cref="ToDouble"/> https://learn.microsoft.com/en-us/dotnet/api/system.convert.todouble?view=netframework-4.8</para>
    /// <para><see cref="ToByte"/> https://learn.microsoft.com/en-us/dotnet/api/system.convert.tobyte?view=netframework-4.8</para>
    /// <para><see cref="ToChar"/> https://learn.microsoft.com/en-us/dotnet/api/system.convert.tochar?view=netframework-4.8</para>
    /// </summary>
    public class Convert : BaseClass {
        #region Constructor
        public Convert() {
            try {

            } catch (Exception ex) {

            } finally {
            }
        }
        #endregion

        #region String
        /// <summary>
        /// The function must have Parameter Value. The function converts the parameter value to a String
        /// </summary>
        public static string ToString(object Value) {
            try {
                return System.Convert.ToString(Value);
            } catch (Exception ex) {
                return string.Empty;
            } finally {
            }
        }

        /// <summary>
        /// The function must have Parameter Value. The function converts the parameter value to a String
        /// </summary>
        public async static Task<string> ToStringAsync(object Value) {
            return await Task.Run<string>(() => {
                return ToString(Value);
            });
        }
        #endregion


        #region Int32
        /// <summary>
        /// The function must have Parameter Value. The function converts the parameter value to an int
        /// </summary>
        public static int ToInt32(object Value) {
            try {
                return System.Convert.ToInt32(Value);
            } catch (Exception ex) {
                return 0;
            } finally {
            }
        }

        /// <summary>
        /// The function must have Parameter Value. The function converts the parameter value to an int
        /// </summary>
        public async static Task<int> ToInt32Async(object Value) {
            return await Task.Run<int>(() => {
                return ToInt32(Value);
            });
        }

        #endregion


        #region Int64
        /// <summary>
        /// The function must have Parameter Value. The function converts the parameter value to a Int64
        /// </summary>
        public static long ToInt64(object Value) {
            try {
                return System.Convert.ToInt64(Value);
            } catch (Exception ex) {
                return 0L;
            } finally {
            }
        }

        /// <summary>
        /// The function must have Parameter Value. The function converts the parameter value to a Int64
        /// </summary>
        public async static Task<long> ToInt64Async(object Value) {
            return await Task.Run<long>(() => {
                return ToInt64(Value);
            });
        }

        #endregion


        #region Double
        /// <summary>
        /// The function must have Parameter Value. The function converts the parameter value to a Double
        /// </summary>
        public static double ToDouble(object Value) {
            try {
                return System.Convert.ToDouble(Value);
            } catch (Exception ex) {
                return 0d;
            } finally {
            }
        }

        /// <summary>
        /// The function must have Parameter Value. The function converts the parameter value to a Double
        /// </summary>
        public async static Task<double> ToDoubleAsync(object Value) {
            return await Task.Run<double>(() => {
                return ToDouble(Value);
            });
        }

        #endregion


        #region Decimal
        /// <summary>
        /// The function must have Parameter Value. The function converts the parameter value to a Decimal
        /// </summary>
        public static decimal ToDecimal(object Value) {
            try {
                return System.Convert.ToDecimal(Value);
            } catch (Exception ex) {
                return decimal.Zero;
            } finally {
            }
        }

        /// <summary>
        /// The function must have Parameter Value. The function converts the parameter value to a Decimal
        /// </summary>
        public async static Task<decimal> ToDecimalAsync(object Value) {
            return await Task.Run<decimal>(() => {
                return ToDecimal(Value);
            });
        }

        #endregion


        #region Byte
        /// <summary>
        /// The function must have Parameter Value. The function converts the parameter value to a Byte
        /// </summary>
        public static byte ToByte(object Value) {
            try {
                return System.Convert.ToByte(Value);
            } catch (Exception ex) {
                return 0;
            } finally {
            }
        }

        /// <summary>
        /// The function must have Parameter Value. The function converts the parameter value to a Byte
        /// </summary>
        public async static Task<byte> ToByteAsync(object Value) {
            return await Task.Run<byte>(() => {
                return ToByte(Value);
            });
        }

        #endregion


        #region Char
        /// <summary>
        /// The function must have Parameter Value. The function converts the parameter value to a Char
        /// </summary>
        public static char ToChar(object Value) {
            try {
                return System.Convert.ToChar(Value);
            } catch (Exception ex) {
                return '\0';
            } finally {
            }
        }

        /// <summary>
        /// The function must have Parameter Value. The function converts the parameter value to a Char
        /// </summary>
        public async static Task<char> ToCharAsync(object Value) {
            return await Task.Run<char>(() => {
                return ToChar(Value);
            });
        }

        #endregion



    }
}
