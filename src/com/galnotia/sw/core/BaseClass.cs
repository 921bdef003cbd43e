using Newtonsoft.Json;
using System;
using System.Reflection;
using System.Threading.Tasks;

namespace com.galnotia.sw.core {
    public class BaseClass : IDisposable {

        #region Constructors

        //Destructor/Finaliser
        ~BaseClass() {

            Dispose(true);
        }


        /// <summary>
        /// Constructor
        /// </summary>
        public BaseClass() {

            try {

            } catch (Exception ex) {

            } finally {
            }

        }
        #endregion


        #region Ping
        /// <summary>
        /// This type of function allows for utilising this class as a sample of calling its target(s), without needing the class to be previously instantiated, and will allow test the access to a method (as the example method name suggests), without any resources spending, as it will only return a value if all when well
        /// </summary>
        public async static Task<long> PingAsync() {
            return await Task.Run<long>(() => {
                return DateTime.UtcNow.Ticks;
            });
        }
        #endregion



        #region Dispose Methods
        // Variable to denote the dispose state of the object
        private bool _Disposed = false;

        protected virtual void Dispose(bool Disposing) {

            if (!_Disposed) {

                //If disposing equals true, dispose all managed 
                //and unmanaged resources.
                if (Disposing) {
                }

                _Disposed = true;
            }

            //Suppress finalisation
            GC.SuppressFinalize(this);
        }

        //Implement IDisposable
        public void Dispose() {

            //Call dispose to clean up the class
            Dispose(true);
        }
        #endregion




        /// <summary>
        /// Serialize an Instance (T) into JSON format
        /// </summary>
        public static string Serialize<T>(T Entity) {
            try {

                if (Entity == null) throw new Exception("No object was supplied");

                //Parse the object to its JSON representation
                return JsonConvert.SerializeObject(Entity, Formatting.Indented);

            } catch (Exception ex) {
                return string.Empty;

            } finally {
            }
        }


        public async static Task<string> SerializeAsync<T>(T Entity) {
            return await Task.Run<string>(() => {
                return Serialize<T>(Entity);
            });
        }




        /// <summary>
        /// Serialize an Instance (object) into JSON format
        /// </summary>
        public static string Serialize(object Entity) {
            try {

                if (Entity == null) throw new Exception("No object was supplied");

                //Parse the object to its JSON representation
                return JsonConvert.SerializeObject(Entity, Formatting.Indented);

            } catch (Exception ex) {
                return string.Empty;

            } finally {
            }
        }


        public async static Task<string> SerializeAsync(object Entity) {
            return await Task.Run<string>(() => {
                return Serialize(Entity);
            });
        }





        /// <summary>
        /// Deserialize a JSON string to an object of type T
        /// </summary>
        public static T Deserialize<T>(string Json) {
            try {

                //Verify that we have a valid string as parameter
                if (string.IsNullOrEmpty(Json)) throw new Exception("No JSON string was supplied");

                //Parse the JSON string to an object and return
                return JsonConvert.DeserializeObject<T>(Json);

            } catch (Exception ex) {
                return default(T);

            } finally {
            }
        }


        public async static Task<T> DeserializeAsync<T>(string Json) {
            return await Task.Run<T>(() => {
                return Deserialize<T>(Json);
            });
        }


        /// <summary>
        /// Deserialize a JSON string to an object
        /// </summary>
        public static object Deserialize(string Json) {
            try {
                if (string.IsNullOrWhiteSpace(Json)) throw new Exception("Wrong parameter supplied");

                return JsonConvert.DeserializeObject(Json);

            } catch (Exception ex) {
                return null;

            } finally {
            }
        }


        public async static Task<object> DeserializeAsync(string Json) {
            return await Task.Run<object>(() => {
                return Deserialize(Json);
            });
        }



        /// <summary>
        /// Deserialize a JSON string to an object of the given System.Type
        /// </summary>
        public static object Deserialize(string Json, Type Type) {
            try {
                if (string.IsNullOrWhiteSpace(Json)) throw new Exception("Wrong parameter supplied");

                return JsonConvert.DeserializeObject(Json, Type);

            } catch (Exception ex) {
                return null;

            } finally {
            }
        }

        public async static Task<object> DeserializeAsync(string Json, Type Type) {
            return await Task.Run<object>(() => {
                return Deserialize(Json, Type);
            });
        }



        /// <summary>
        /// Deserialize a JSON string to an object of the System.Type named by the given string
        /// </summary>
        public static object Deserialize(string Json, string TypeAsString) {
            try {
                if (string.IsNullOrWhiteSpace(Json) || string.IsNullOrWhiteSpace(TypeAsString)) throw new Exception("Wrong parameter supplied");

                return JsonConvert.DeserializeObject(Json, GetType(TypeAsString));

            } catch (Exception ex) {
                return null;

            } finally {
            }
        }

        public async static Task<object> DeserializeAsync(string Json, string TypeAsString) {
            return await Task.Run<object>(() => {
                return Deserialize(Json, TypeAsString);
            });
        }




        private static System.Type GetType(string TypeAsString) {
            try {
                if (string.IsNullOrWhiteSpace(TypeAsString)) throw new Exception("Wrong parameter supplied");

                //First, try to use the current reflected assemblies higher in the executable tree
                var Type = System.Type.GetType(TypeAsString);
                if (Type != null) return Type;

                //Fallback in depth scanning the assemblies also lower in the tree
                foreach (var Assembly in System.AppDomain.CurrentDomain.GetAssemblies()) {
                    Type = Assembly.GetType(TypeAsString);
                    if (Type != null) return Type;
                }

                return null; // could not find the type

            } catch (Exception ex) {
                return null;

            } finally {
            }
        }

        private async static Task<Type> GetTypeAsync(string TypeAsString) {
            return await Task.Run<Type>(() => {
                return GetType(TypeAsString);
            });
        }




    }
}
