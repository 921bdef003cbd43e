/*
 * Turns predicate expressions over T into JSON text and back with Json.NET. Both directions take
 * their settings from GetDefaultSettings, which registers an ExpressionJsonConverter built from
 * the assembly that declares T. Serialization writes object type names, while deserialization
 * reads with type names turned off. Each step is pushed onto the thread pool with Task.Run.
 */
using com.galnotia.sw.core.system.runtime.serialization.json;
using Newtonsoft.Json;
using System;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;

namespace com.galnotia.sw.core.system.linq.expressions.expression
{
    public class Converter
    {
        public Converter()
        {
        }

        public static async Task<string> SerializeAsync<T>(Expression<Func<T, bool>> Expression)
        {
            return await Task.Run(async () =>
            {
                return JsonConvert.SerializeObject(Expression, await Converter.GetDefaultSettings<T>());
            });
        }

        public static async Task<Expression<Func<T, bool>>> DeserializeAsync<T>(string SerializedData)
        {
            return await Task.Run(async () =>
            {
                JsonSerializerSettings settings = await GetDefaultSettings<T>();
                // GetDefaultSettings returns a new settings object on each call, so switching type
                // names off here leaves serialization unaffected.
                settings.TypeNameHandling = TypeNameHandling.None;

                return JsonConvert.DeserializeObject<Expression<Func<T, bool>>>(SerializedData, settings);
            });
        }

        private static async Task<JsonSerializerSettings> GetDefaultSettings<T>() => await Task.Run(() =>
        {
            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.TypeNameHandling = TypeNameHandling.Objects;
            settings.Converters.Add(new ExpressionJsonConverter(typeof(T).GetTypeInfo().Assembly));

            return settings;
        });
    }
}
