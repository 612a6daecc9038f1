// Stand-in for Unity's bridge to Android Java (AndroidJavaObject, AndroidJavaClass). Calls go by name to small
// C# stand-ins of the Java classes the code names (stubs/Android), found by their [JavaClass] name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class JavaClassAttribute : Attribute
	{
		public readonly string Name;
		public JavaClassAttribute(string name) { Name = name; }
	}

	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}

	public class AndroidJavaObject : IDisposable
	{
		internal object target;
		internal Type type;

		internal AndroidJavaObject() { }
		public AndroidJavaObject(string className, params object[] args)
		{
			type = JavaType(className);
			target = Activator.CreateInstance(type, args.Select(Unwrap).ToArray());
		}

		static readonly Dictionary<string, Type> javaTypes = typeof(AndroidJavaObject).Assembly.GetTypes()
			.Where(x => x.GetCustomAttribute<JavaClassAttribute>() != null).ToDictionary(x => x.GetCustomAttribute<JavaClassAttribute>().Name);

		internal static Type JavaType(string className)
		{
			if (!javaTypes.TryGetValue(className, out var t)) throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
			return t;
		}

		static object Unwrap(object o) { return o is AndroidJavaObject j ? j.target : o; }

		static T Wrap<T>(object o)
		{
			if (typeof(T) != typeof(AndroidJavaObject)) return (T)o;
			return o == null ? default(T) : (T)(object)new AndroidJavaObject { target = o, type = o.GetType() };
		}

		object Invoke(object on, BindingFlags flags, string method, object[] args)
		{
			// A method is chosen by name and argument count alone, the first such found, while
			// Unity's bridge matches a Java signature built from the argument types.
			var m = type.GetMethods(flags | BindingFlags.Public).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
			if (m == null) throw new AndroidJavaException("java.lang.NoSuchMethodError: " + type.Name + "." + method);
			return m.Invoke(on, args.Select(Unwrap).ToArray());
		}

		object Field(object on, BindingFlags flags, string name)
		{
			var f = type.GetField(name, flags | BindingFlags.Public);
			if (f != null) return f.GetValue(on);
			var p = type.GetProperty(name, flags | BindingFlags.Public);
			if (p == null) throw new AndroidJavaException("java.lang.NoSuchFieldError: " + type.Name + "." + name);
			return p.GetValue(on);
		}

		public void Call(string methodName, params object[] args) { Invoke(target, BindingFlags.Instance, methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return Wrap<T>(Invoke(target, BindingFlags.Instance, methodName, args)); }
		public void CallStatic(string methodName, params object[] args) { Invoke(null, BindingFlags.Static, methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return Wrap<T>(Invoke(null, BindingFlags.Static, methodName, args)); }
		public T Get<T>(string fieldName) { return Wrap<T>(Field(target, BindingFlags.Instance, fieldName)); }
		public T GetStatic<T>(string fieldName) { return Wrap<T>(Field(null, BindingFlags.Static, fieldName)); }
		/// <summary>
		/// Empty here; Unity's Dispose releases the Java reference the object holds.
		/// </summary>
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { type = JavaType(className); }
	}
}
