// Stand-in for the Dialogue System's Lua wrapper: one shared MoonSharp script per process, with the
// Variable table, C# methods registered as Lua functions, and values converted both ways.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using MoonSharp.Interpreter;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public static class Lua
    {
        /// <summary>The value that a piece of Lua gave back (nil if it gave nothing or failed).</summary>
        public struct Result
        {
            internal readonly DynValue value;

            internal Result(DynValue value)
            {
                this.value = value ?? DynValue.Nil;
            }

            /// <summary>true for the boolean true, the string "true" (any case) and non-zero numbers.</summary>
            public bool AsBool
            {
                get
                {
                    if (value == null) return false;
                    switch (value.Type)
                    {
                        case DataType.Boolean: return value.Boolean;
                        case DataType.Number: return value.Number != 0;
                        case DataType.String: return string.Equals(value.String, "true", StringComparison.OrdinalIgnoreCase);
                        default: return false;
                    }
                }
            }

            /// <summary>The value as text: "" for nil.</summary>
            internal string AsText
            {
                get { return value == null || value.IsNil() ? string.Empty : value.CastToString() ?? string.Empty; }
            }
        }

        static Script _script;

        static Lua()
        {
            // MoonSharp takes the stand-in UnityEngine types for Unity, and its Unity script loader (not used here)
            // prints an error to standard output when it is made: keep that line out of the program's output.
            TextWriter output = Console.Out;
            Console.SetOut(TextWriter.Null);
            try
            {
                RuntimeHelpers.RunClassConstructor(typeof(Script).TypeHandle);
            }
            finally
            {
                Console.SetOut(output);
            }
        }

        internal static Script Script
        {
            get
            {
                if (_script == null) Reset();
                return _script;
            }
        }

        /// <summary>host API: a fresh Lua environment: an empty Variable table and no registered functions.</summary>
        public static void Reset()
        {
            _script = new Script(CoreModules.Preset_SoftSandbox);
            _script.Globals["Variable"] = new Table(_script);
        }

        /// <summary>Runs the code; an error is logged and gives nil. Use "return x" to get a value.</summary>
        public static Result Run(string luaCode)
        {
            if (string.IsNullOrWhiteSpace(luaCode)) return new Result(DynValue.Nil);
            try
            {
                return new Result(Script.DoString(luaCode));
            }
            catch (Exception e)
            {
                Exception cause = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Debug.LogError("Lua code '" + luaCode + "' failed: " + cause.Message);
                return new Result(DynValue.Nil);
            }
        }

        /// <summary>An empty condition is true; otherwise the value of the expression, as Result.AsBool.</summary>
        public static bool IsTrue(string luaCondition)
        {
            return string.IsNullOrWhiteSpace(luaCondition) || Run("return " + luaCondition).AsBool;
        }

        /// <summary>
        /// Makes the method callable from Lua as functionName, on target. Lua arguments are converted to the
        /// parameter types (number -> double/float/int..., string, boolean, object); missing ones take the
        /// parameter's default. The return value comes back as a Lua number, string, boolean or nil.
        /// </summary>
        public static void RegisterFunction(string functionName, object target, MethodInfo method)
        {
            ParameterInfo[] parameters = method.GetParameters();
            Script.Globals[functionName] = DynValue.NewCallback((context, args) =>
            {
                object[] values = new object[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    Type type = parameters[i].ParameterType;
                    if (i < args.Count)
                        values[i] = ToClr(args[i], type);
                    else if (parameters[i].HasDefaultValue)
                        values[i] = parameters[i].DefaultValue;
                    else
                        values[i] = type.IsValueType ? Activator.CreateInstance(type) : null;
                }
                return ToLua(method.Invoke(target, values));
            }, functionName);
        }

        static object ToClr(DynValue value, Type type)
        {
            if (value == null || value.IsNil()) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return value.Type == DataType.String ? value.String : value.CastToString();
            if (type == typeof(bool)) return value.CastToBool();
            if (type.IsPrimitive) return Convert.ChangeType(value.CastToNumber() ?? 0, type);
            return value.ToObject();
        }

        internal static DynValue ToLua(object value)
        {
            if (value == null) return DynValue.Nil;
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean: return DynValue.NewBoolean((bool)value);
                case TypeCode.String: return DynValue.NewString((string)value);
                case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16:
                case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
                case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
                    return DynValue.NewNumber(Convert.ToDouble(value));
                default: return DynValue.NewString(value.ToString());
            }
        }
    }

    /// <summary>The Dialogue System's variables: entries of the Lua table Variable.</summary>
    public static class DialogueLua
    {
        static Table Variables
        {
            get { return Lua.Script.Globals.Get("Variable").Table; }
        }

        public static Lua.Result GetVariable(string variable)
        {
            return new Lua.Result(Variables.Get(variable));
        }

        /// <summary>Sets Variable[variable]: bools, numbers and strings as such, null as nil.</summary>
        public static void SetVariable(string variable, object value)
        {
            Variables.Set(variable, Lua.ToLua(value));
        }
    }
}
