using System;
using System.Threading.Tasks;

namespace com.galnotia.sw.core.system {
    /// <summary>
    /// Information about the environment, such as the current working directory
    /// </summary>
    public class Environment : BaseClass {

        #region Constructor
        public Environment() {
            try {

            } catch (Exception ex) {

            } finally {
            }
        }
        #endregion



        /// <summary>
        /// Application specific empty Guid
        /// </summary>
        public static System.Guid GuidEmpty = System.Guid.Parse("{ABBE0099-9999-9999-9990-999999999999}");




        #region AppPath

        /// <summary>
        /// Returns the AppPath of the calling executable.
        /// </summary>
        public static string AppPath() {
            return AppPath("");
        }

        /// <summary>
        /// Returns the AppPath of the calling executable.
        /// </summary>
        public static string AppPath(params string[] DirectoryNames) {
            try {
                if (DirectoryNames == null) return System.Environment.CurrentDirectory;
                if (DirectoryNames.Length == 0) return System.Environment.CurrentDirectory;


                return System.IO.Path.Combine(System.Environment.CurrentDirectory, System.IO.Path.Combine(DirectoryNames));


            } catch (Exception ex) {
                return string.Empty;

            } finally {
            }
        }



        /// <summary>
        /// Returns the AppPath of the calling executable.
        /// </summary>
        public async static Task<string> AppPathAsync() {
            return await Task.Run<string>(() => {
                return AppPath();
            });
        }

        /// <summary>
        /// Returns the AppPath of the calling executable.
        /// </summary>
        public async static Task<string> AppPathAsync(params string[] DirectoryNames) {
            return await Task.Run<string>(() => {
                return AppPath(DirectoryNames);
            });
        }

        #endregion



    }
}
