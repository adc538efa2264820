// The start: does the part of the maker's service host, which can't be had. It creates a business-layer class
// with the user's session, as the framework does, and calls one of its jobs through the class's interface:
//   mono NorveTor.SiparisYonetimi.Host.exe <class> <method> [argument ...]
// Arguments are converted to the parameters' types (numbers, dates, strings; arrays and entities as JSON);
// the result is printed as JSON.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using MirolorFramework.BLBase;
using MirolorFramework.CommonClasses;
using Newtonsoft.Json;
using NorveTor.SiparisYonetimi.BusinessLayer;
using NorveTor.SiparisYonetimi.IBusinessLayer;

namespace NorveTor.SiparisYonetimi.Host
{
    public static class Program
    {
        private static readonly Dictionary<string, Tuple<Type, Type>> classes = new Dictionary<string, Tuple<Type, Type>>
        {
            { "SiparisBL", Tuple.Create(typeof(SiparisBL), typeof(ISiparisBL)) },
            { "OptimizasyonBL", Tuple.Create(typeof(OptimizasyonBL), typeof(IOptimizasyonBL)) },
            { "eOrderBL", Tuple.Create(typeof(eOrderBL), typeof(IeOrder)) },
            { "LysBL", Tuple.Create(typeof(LysBL), typeof(ILysBL)) },
            { "SoldalorSapServisleriBL", Tuple.Create(typeof(SoldalorSapServisleriBL), typeof(ISoldalorSapServisleriBL)) },
        };

        public static int Main(string[] args)
        {
            UseServerCulture();
            return Run(args, Console.Out, Console.Error);
        }

        public static int Run(string[] args, TextWriter output, TextWriter error)
        {
            if (args.Length < 2)
            {
                error.WriteLine("usage: NorveTor.SiparisYonetimi.Host.exe <class> <method> [argument ...]; classes: " + string.Join(", ", classes.Keys));
                return 2;
            }
            try
            {
                output.WriteLine(JsonConvert.SerializeObject(Call(args[0], args[1], args.Skip(2).ToArray()), Formatting.Indented));
                return 0;
            }
            catch (TargetInvocationException ex)
            {
                Exception job = ex.InnerException;
                error.WriteLine((job is CreaException crea ? crea.HataTipi + " (" + crea.Source + "): " : job.GetType().Name + ": ") + job.Message);
                return 1;
            }
            catch (Exception ex) when (ex is ArgumentException || ex is FormatException || ex is JsonException || ex is OverflowException)
            {
                error.WriteLine(ex.Message);
                return 2;
            }
        }

        /// <summary>The code is written for servers that run in the Turkish culture (numbers with ',', 'i' upper-cased to 'İ').</summary>
        public static void UseServerCulture()
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.GetCultureInfo("tr-TR");
            Thread.CurrentThread.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture;
        }

        /// <summary>The session of the user in App.config.</summary>
        public static LsSession CreateSession()
        {
            return new LsSession
            {
                LS_FIRMA_ID = int.Parse(ConfigurationManager.AppSettings["LS_FIRMA_ID"]),
                KULLANICI_ID = int.Parse(ConfigurationManager.AppSettings["KULLANICI_ID"]),
            };
        }

        /// <summary>Creates the named class with the session, on the database of App.config, as the framework does.</summary>
        public static object CreateClass(string className, LsSession session)
        {
            if (!classes.TryGetValue(className, out Tuple<Type, Type> type))
                throw new ArgumentException("unknown class " + className + "; classes: " + string.Join(", ", classes.Keys));
            return Activator.CreateInstance(type.Item1, session);
        }

        /// <summary>Calls the job by name through the class's interface, with the arguments converted from text.</summary>
        public static object Call(string className, string methodName, string[] arguments)
        {
            object instance = CreateClass(className, CreateSession());
            MethodInfo method = classes[className].Item2.GetMethods()
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == arguments.Length);
            if (method == null)
                throw new ArgumentException(className + " has no method " + methodName + " with " + arguments.Length + " argument(s)");
            return method.Invoke(instance, method.GetParameters().Select((p, i) => Convert(arguments[i], p.ParameterType, p.Name)).ToArray());
        }

        private static object Convert(string text, Type type, string name)
        {
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            try
            {
                if (target == typeof(string)) return text;
                if (text == "null" && (!type.IsValueType || target != type)) return null;
                if (target == typeof(DateTime)) return DateTime.Parse(text, CultureInfo.InvariantCulture);
                if (target.IsPrimitive || target == typeof(decimal)) return System.Convert.ChangeType(text, target, CultureInfo.InvariantCulture);
                return JsonConvert.DeserializeObject(text, type);
            }
            catch (Exception ex) when (ex is FormatException || ex is JsonException || ex is OverflowException || ex is InvalidCastException)
            {
                throw new ArgumentException("argument " + name + ": '" + text + "' is not a " + type.Name, ex);
            }
        }
    }
}
