/*
 * Turns an expression tree into one JObject per node and back, so Json.NET can carry a predicate
 * as JSON. WriteJson walks the tree with Write, giving each node its NodeType, the full name of
 * its Type and the fields its kind needs; a method becomes its declaring type, name, generic
 * arguments and parameter type names. ReadJson rebuilds the tree with Read, which passes down a
 * name-to-ParameterExpression map so each parameter used in a body resolves to the very object its
 * lambda declared. ReadType and ReadMethod find types and methods by these names, first in the
 * given assembly, then in every loaded one.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace com.galnotia.sw.core.system.runtime.serialization.json
{
    /// <summary>
    /// Json.NET converter that writes an Expression tree (lambda, parameters, constants, member access, unary and binary operators, method calls) as JSON and reads it back.
    /// A captured variable is written as a constant holding its value. Types are named by their full name and looked up in the given Assembly first, then in the loaded ones.
    /// </summary>
    public class ExpressionJsonConverter : JsonConverter
    {
        /// <summary>
        /// Members are found whatever their access and whether static or instance, so one lookup
        /// serves private fields, instance properties and static methods such as
        /// string.IsNullOrEmpty.
        /// </summary>
        private const BindingFlags ALL_MEMBERS = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        /// <summary>
        /// ReadType searches this assembly before the loaded ones.
        /// </summary>
        private readonly Assembly Assembly;

        public ExpressionJsonConverter(Assembly Assembly)
        {
            this.Assembly = Assembly;
        }

        public override bool CanConvert(Type ObjectType)
        {
            return typeof(Expression).IsAssignableFrom(ObjectType);
        }

        public override void WriteJson(JsonWriter Writer, object Value, JsonSerializer Serializer)
        {
            Write((Expression)Value).WriteTo(Writer);
        }

        public override object ReadJson(JsonReader Reader, Type ObjectType, object ExistingValue, JsonSerializer Serializer)
        {
            // Each read starts with an empty map, so a parameter node outside any lambda fails.
            return Read(JToken.Load(Reader), new Dictionary<string, ParameterExpression>());
        }

        #region Write
        private JToken Write(Expression Node)
        {
            if (Node == null) return JValue.CreateNull();

            // Read dispatches on NodeType and uses Type as the lambda's delegate type, a
            // constant's type and a unary result type.
            JObject Result = new JObject { { "NodeType", Node.NodeType.ToString() }, { "Type", Node.Type.FullName } };

            switch (Node)
            {
                case LambdaExpression Lambda:
                    Result.Add("Parameters", new JArray(Lambda.Parameters.Select(Write)));
                    Result.Add("Body", Write(Lambda.Body));
                    break;
                case ParameterExpression Parameter:
                    Result.Add("Name", Parameter.Name);
                    break;
                case ConstantExpression Constant:
                    // Json.NET's default rules apply both ways: for example Kind.B is written as
                    // 1, and Read's ToObject(Type) turns it back into Kind.B.
                    Result.Add("Value", Constant.Value == null ? JValue.CreateNull() : JToken.FromObject(Constant.Value));
                    break;
                case MemberExpression Member:
                    //A captured variable: its value travels instead of the compiler's closure object
                    if (Member.Expression is ConstantExpression Closure)
                        return Write(Expression.Constant(Member.Member is FieldInfo Field ? Field.GetValue(Closure.Value) : ((PropertyInfo)Member.Member).GetValue(Closure.Value), Member.Type));

                    // A static member has no target; Write gives JSON null, which Read turns back
                    // into a null target.
                    Result.Add("Expression", Write(Member.Expression));
                    // Read looks the member up by name on this declaring type rather than on the
                    // target's type.
                    Result.Add("DeclaringType", Member.Member.DeclaringType.FullName);
                    Result.Add("Member", Member.Member.Name);
                    break;
                case UnaryExpression Unary:
                    Result.Add("Operand", Write(Unary.Operand));
                    // Null for built-in operators such as Not or the (double) Convert; a
                    // user-defined operator keeps its MethodInfo.
                    Result.Add("Method", Write(Unary.Method));
                    break;
                case BinaryExpression Binary:
                    Result.Add("Left", Write(Binary.Left));
                    Result.Add("Right", Write(Binary.Right));
                    // Kept so that MakeBinary rebuilds a lifted comparison such as x.Rank > 1 on
                    // an int? with a bool result, as it had.
                    Result.Add("LiftToNull", Binary.IsLiftedToNull);
                    Result.Add("Method", Write(Binary.Method));
                    break;
                case MethodCallExpression Call:
                    Result.Add("Object", Write(Call.Object));
                    Result.Add("Method", Write(Call.Method));
                    Result.Add("Arguments", new JArray(Call.Arguments.Select(Write)));
                    break;
                default:
                    throw new NotSupportedException(string.Format("Expression node type {0} is not supported", Node.NodeType));
            }

            return Result;
        }

        private JToken Write(MethodInfo Method)
        {
            if (Method == null) return JValue.CreateNull();

            // Name, generic arguments and parameter types together tell overloads apart, e.g.
            // StartsWith(string) from StartsWith(string, StringComparison).
            return new JObject
            {
                { "DeclaringType", Method.DeclaringType.FullName },
                { "Name", Method.Name },
                { "GenericArguments", new JArray(Method.GetGenericArguments().Select(x => x.FullName)) },
                { "Parameters", new JArray(Method.GetParameters().Select(x => x.ParameterType.FullName)) }
            };
        }
        #endregion

        #region Read
        private Expression Read(JToken Token, Dictionary<string, ParameterExpression> Parameters)
        {
            // A JSON null stands for an absent expression, such as the target of a static call.
            if (Token == null || Token.Type == JTokenType.Null) return null;

            // Anything that is not an object naming an ExpressionType, such as {"Name":"x"}, is
            // refused here with a JsonSerializationException.
            if (!(Token is JObject Node) || !Enum.TryParse((string)Node["NodeType"], out ExpressionType NodeType))
                throw new JsonSerializationException(string.Format("No expression node at {0}", Token.Path));

            // Read before the switch, so an unknown type name fails for every node kind.
            Type Type = ReadType((string)Node["Type"]);

            switch (NodeType)
            {
                case ExpressionType.Lambda:
                    ParameterExpression[] LambdaParameters = Node["Parameters"].Select(x => Expression.Parameter(ReadType((string)x["Type"]), (string)x["Name"])).ToArray();
                    Parameters = new Dictionary<string, ParameterExpression>(Parameters); //The lambda's own parameters stand only in its body
                    // A name repeated by an inner lambda overwrites the outer entry only in this
                    // copy, so the outer body still sees its own parameter.
                    foreach (ParameterExpression Parameter in LambdaParameters) Parameters[Parameter.Name] = Parameter;

                    return Expression.Lambda(Type, Read(Node["Body"], Parameters), LambdaParameters);
                case ExpressionType.Parameter:
                    // Returning the declared object, not a new one with the same name, lets the
                    // rebuilt lambda compile.
                    if (!Parameters.TryGetValue((string)Node["Name"], out ParameterExpression Found))
                        throw new JsonSerializationException(string.Format("Parameter {0} is not declared by a lambda", Node["Name"]));

                    return Found;
                case ExpressionType.Constant:
                    return Expression.Constant(Node["Value"].Type == JTokenType.Null ? null : Node["Value"].ToObject(Type), Type);
                case ExpressionType.MemberAccess:
                    // Methods of the same name are skipped; if no field or property matches, First
                    // throws InvalidOperationException.
                    MemberInfo Member = ReadType((string)Node["DeclaringType"]).GetMember((string)Node["Member"], ALL_MEMBERS).First(x => x is FieldInfo || x is PropertyInfo);

                    return Expression.MakeMemberAccess(Read(Node["Expression"], Parameters), Member);
                case ExpressionType.Call:
                    return Expression.Call(Read(Node["Object"], Parameters), ReadMethod(Node["Method"]), Node["Arguments"].Select(x => Read(x, Parameters)));
            }

            // Remaining kinds are told apart by the fields Write added: Operand for unary nodes,
            // Left for binary ones.
            if (Node["Operand"] != null)
                return Expression.MakeUnary(NodeType, Read(Node["Operand"], Parameters), Type, ReadMethod(Node["Method"]));

            if (Node["Left"] != null)
                return Expression.MakeBinary(NodeType, Read(Node["Left"], Parameters), Read(Node["Right"], Parameters), (bool)Node["LiftToNull"], ReadMethod(Node["Method"]));

            throw new NotSupportedException(string.Format("Expression node type {0} is not supported", NodeType));
        }

        private MethodInfo ReadMethod(JToken Token)
        {
            if (Token == null || Token.Type == JTokenType.Null) return null;

            Type[] GenericArguments = Token["GenericArguments"].Select(x => ReadType((string)x)).ToArray();
            Type[] ParameterTypes = Token["Parameters"].Select(x => ReadType((string)x)).ToArray();

            foreach (MethodInfo Candidate in ReadType((string)Token["DeclaringType"]).GetMethods(ALL_MEMBERS))
            {
                // Name and generic arity filter candidates before any generic method is built.
                if (Candidate.Name != (string)Token["Name"] || Candidate.GetGenericArguments().Length != GenericArguments.Length) continue;

                MethodInfo Method = Candidate;
                if (Candidate.IsGenericMethodDefinition)
                {
                    // MakeGenericMethod rejects arguments that break the definition's constraints;
                    // such a candidate is skipped.
                    try { Method = Candidate.MakeGenericMethod(GenericArguments); }
                    catch (ArgumentException) { continue; }
                }

                // Parameter types must match exactly and in order, so of two overloads of the same
                // name only one is returned.
                if (Method.GetParameters().Select(x => x.ParameterType).SequenceEqual(ParameterTypes)) return Method;
            }

            throw new JsonSerializationException(string.Format("Method {0}.{1} could not be found", Token["DeclaringType"], Token["Name"]));
        }

        private Type ReadType(string Name)
        {
            // The given assembly is searched first, so a name it defines wins over the same name
            // in another loaded assembly.
            Type Result = Assembly.GetType(Name) ?? AppDomain.CurrentDomain.GetAssemblies().Select(x => x.GetType(Name)).FirstOrDefault(x => x != null);
            if (Result == null) throw new JsonSerializationException(string.Format("Type {0} could not be found", Name));

            return Result;
        }
        #endregion
    }
}
