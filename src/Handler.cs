/*
 * Collects the public classes of loaded assemblies whose simple names match the given strings,
 * ignoring case, and leaves out four listed model types. Any failure, empty input included, makes
 * the call return null rather than a partial list. The async variant runs the same lookup on a
 * thread-pool task.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace com.galnotia.sw.core.system {

    public class Handler : BaseClass {

        #region Constructor
        public Handler() {
            try {
            } catch (Exception ex) {

            } finally {
            }
        }
        #endregion

        #region GetTypesByNamespaces
        /// <summary>
        /// Returns a IList of Type(s) under namespace(s) given
        /// </summary>
        public static System.Collections.Generic.IList<System.Type> GetTypesByNamespaces(IList<string> Namespaces) {
            try {
                // Null or empty input throws only to reach the catch, so the caller gets null, not
                // an empty list.
                if (Namespaces == null) throw new Exception("No IList<String> representing namespaces submited");
                if (Namespaces.Count == 0) throw new Exception("No IList<String> representing namespaces submited");

                List<System.Type> Result = new List<Type>();


                foreach (string Namespace in Namespaces) {

                    //Reflect in depth
                    foreach (System.Reflection.Assembly Assembly in System.AppDomain.CurrentDomain.GetAssemblies()) {

                        // Each string is compared with the assembly's simple name, not with the
                        // types' namespaces; a null entry throws and yields null.
                        if (Assembly.GetName().Name.ToLower() == Namespace.ToLower()) {

                            //Assembly matches, get types that are public classes, and not the excluded ones
                            foreach (Type Type in Assembly.GetTypes()) {
                                if (Type.IsPublic && Type.IsClass) {

                                    // These four full names are skipped even when their assembly
                                    // matches.
                                    if (Type.FullName != "com.galnotia.sw.model.system.api.Data" && Type.FullName != "com.galnotia.sw.model.system.api.Responce" && Type.FullName != "com.galnotia.sw.model.system.api.Header" && Type.FullName != "com.galnotia.sw.model.system.api.Message") {
                                        //Add buffered type
                                        Result.Add(Type);
                                    }
                                }
                            }
                        }
                    }
                }


                // Order follows the input list, and a string given twice adds its types twice.
                return Result;

            } catch (Exception ex) {
                // An exception from GetTypes in any matched assembly also ends here, discarding
                // types already found.
                return null;

            } finally {
            }
        }


        /// <summary>
        /// Returns a IList of Type(s) under namespace(s) given
        /// </summary>
        public static Task<System.Collections.Generic.IList<System.Type>> GetTypesByNamespacesAsync(System.Collections.Generic.IList<string> Namespaces) {
            return Task.Run<IList<Type>>(() => {
                return GetTypesByNamespaces(Namespaces);
            });
        }
        #endregion
    }

}
