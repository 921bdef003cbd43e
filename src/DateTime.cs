using System;
using System.Threading.Tasks;

namespace com.galnotia.sw.core.system {
    public class DateTime : BaseClass {
        /// <summary>
        /// The current UTC date and time, for callers inside com.galnotia.sw.core.system where DateTime names this class
        /// </summary>
        public static System.DateTime UtcNow { get { return System.DateTime.UtcNow; } }

        /// <summary>
        /// Generate a DateTime string represenation (numeric) in format YYYMMDDHHMMSSMMM
        /// </summary>
        public async static Task<String> YyyyMmDdHhMmSsMmm(bool IsLocalTime = false) {
            return await Task.Run<string>(() => {
                try {
                    // Get the date time representation
                    var Value = ((IsLocalTime) ? System.DateTime.Now : System.DateTime.UtcNow);

                    // Compose the final string
                    var Result = Value.Year.ToString();
                    Result += ((Value.Month < 10) ? "0" + Value.Month.ToString() : Value.Month.ToString());
                    Result += ((Value.Day < 10) ? "0" + Value.Day.ToString() : Value.Day.ToString());

                    Result += ((Value.Hour < 10) ? "0" + Value.Hour.ToString() : Value.Hour.ToString());
                    Result += ((Value.Minute < 10) ? "0" + Value.Minute.ToString() : Value.Minute.ToString());
                    Result += ((Value.Second < 10) ? "0" + Value.Second.ToString() : Value.Second.ToString());
                    Result += Value.Millisecond.ToString().PadLeft(3, '0');

                    // Return result
                    return Result;
                } catch (Exception ex) {
                    return string.Empty;
                } finally {
                }
            });
        }


        /// <summary>
        /// Generate a DateTime string represenation (numeric) in format YYYMMDDHHMMSS
        /// </summary>
        public async static Task<String> YyyyMmDdHhMmSs(bool IsLocalTime = false) {
            return await Task.Run<string>(() => {
                try {
                    // Get the date time representation
                    var Value = ((IsLocalTime) ? System.DateTime.Now : System.DateTime.UtcNow);

                    // Compose the final string
                    var Result = Value.Year.ToString();
                    Result += ((Value.Month < 10) ? "0" + Value.Month.ToString() : Value.Month.ToString());
                    Result += ((Value.Day < 10) ? "0" + Value.Day.ToString() : Value.Day.ToString());

                    Result += ((Value.Hour < 10) ? "0" + Value.Hour.ToString() : Value.Hour.ToString());
                    Result += ((Value.Minute < 10) ? "0" + Value.Minute.ToString() : Value.Minute.ToString());
                    Result += ((Value.Second < 10) ? "0" + Value.Second.ToString() : Value.Second.ToString());

                    // Return result
                    return Result;
                } catch (Exception ex) {
                    return string.Empty;
                } finally {
                }
            });
        }



        /// <summary>
        /// Generate a DateTime string represenation (numeric) in format YYYMMDDHHMM
        /// </summary>
        public async static Task<String> YyyyMmDdHhMm(bool IsLocalTime = false) {
            return await Task.Run<string>(() => {
                try {
                    // Get the date time representation
                    var Value = ((IsLocalTime) ? System.DateTime.Now : System.DateTime.UtcNow);

                    // Compose the final string
                    var Result = Value.Year.ToString();
                    Result += ((Value.Month < 10) ? "0" + Value.Month.ToString() : Value.Month.ToString());
                    Result += ((Value.Day < 10) ? "0" + Value.Day.ToString() : Value.Day.ToString());

                    Result += ((Value.Hour < 10) ? "0" + Value.Hour.ToString() : Value.Hour.ToString());
                    Result += ((Value.Minute < 10) ? "0" + Value.Minute.ToString() : Value.Minute.ToString());

                    // Return result
                    return Result;
                } catch (Exception ex) {
                    return string.Empty;
                } finally {
                }
            });
        }





        /// <summary>
        /// Generate a DateTime string represenation (numeric) in format YYYMMDD
        /// </summary>
        public async static Task<String> YyyyMmDd(bool IsLocalTime = false) {
            return await Task.Run<string>(() => {
                try {
                    // Get the date time representation
                    var Value = ((IsLocalTime) ? System.DateTime.Now : System.DateTime.UtcNow);

                    // Compose the final string
                    var Result = Value.Year.ToString();
                    Result += ((Value.Month < 10) ? "0" + Value.Month.ToString() : Value.Month.ToString());
                    Result += ((Value.Day < 10) ? "0" + Value.Day.ToString() : Value.Day.ToString());

                    // Return result
                    return Result;
                } catch (Exception ex) {
                    return string.Empty;
                } finally {
                }
            });
        }











        /// <summary>
        /// Generate a DateTime string represenation (numeric) in format HHMMSSMMM
        /// </summary>
        public async static Task<String> HhMmSsMmm(bool IsLocalTime = false) {
            return await Task.Run<string>(() => {
                try {
                    // Get the date time representation
                    var Value = ((IsLocalTime) ? System.DateTime.Now : System.DateTime.UtcNow);

                    // Compose the final string
                    var Result = ((Value.Hour < 10) ? "0" + Value.Hour.ToString() : Value.Hour.ToString());
                    Result += ((Value.Minute < 10) ? "0" + Value.Minute.ToString() : Value.Minute.ToString());
                    Result += ((Value.Second < 10) ? "0" + Value.Second.ToString() : Value.Second.ToString());
                    Result += Value.Millisecond.ToString().PadLeft(3, '0');

                    // Return result
                    return Result;
                } catch (Exception ex) {
                    return string.Empty;
                } finally {
                }
            });
        }



        /// <summary>
        /// Generate a DateTime string represenation (numeric) in format HHMMSS
        /// </summary>
        public async static Task<String> HhMmSs(bool IsLocalTime = false) {
            return await Task.Run<string>(() => {
                try {
                    // Get the date time representation
                    var Value = ((IsLocalTime) ? System.DateTime.Now : System.DateTime.UtcNow);

                    // Compose the final string
                    var Result = ((Value.Hour < 10) ? "0" + Value.Hour.ToString() : Value.Hour.ToString());
                    Result += ((Value.Minute < 10) ? "0" + Value.Minute.ToString() : Value.Minute.ToString());
                    Result += ((Value.Second < 10) ? "0" + Value.Second.ToString() : Value.Second.ToString());

                    // Return result
                    return Result;
                } catch (Exception ex) {
                    return string.Empty;
                } finally {
                }
            });
        }



        /// <summary>
        /// Generate a DateTime string represenation (numeric) in format HHMM
        /// </summary>
        public async static Task<String> HhMm(bool IsLocalTime = false) {
            return await Task.Run<string>(() => {
                try {
                    // Get the date time representation
                    var Value = ((IsLocalTime) ? System.DateTime.Now : System.DateTime.UtcNow);

                    // Compose the final string
                    var Result = ((Value.Hour < 10) ? "0" + Value.Hour.ToString() : Value.Hour.ToString());
                    Result += ((Value.Minute < 10) ? "0" + Value.Minute.ToString() : Value.Minute.ToString());

                    // Return result
                    return Result;
                } catch (Exception ex) {
                    return string.Empty;
                } finally {
                }
            });
        }
    }
}
