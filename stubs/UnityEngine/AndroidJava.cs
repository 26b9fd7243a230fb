// Stand-in for Unity's bridge to Java classes on Android, written for the console host. It throws
// unless the platform is Android; there it resolves the stand-in class (stubs/Android) by the
// simple name after the last dot and reaches its members by name.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly Type type;
		readonly object instance;
		internal AndroidJavaObject(Type type, object instance) { this.type = type; this.instance = instance; }
		protected AndroidJavaObject(string className)
		{
			if (Application.platform != RuntimePlatform.Android)
				throw new Exception("AndroidJavaClass is only available on Android: " + className);
			string simple = className.Substring(className.LastIndexOf('.') + 1);
			type = typeof(AndroidJavaObject).Assembly.GetTypes().FirstOrDefault(t => t.Namespace == "Android" && t.Name == simple);
			if (type == null) throw new Exception("java.lang.ClassNotFoundException: " + className);
		}

		object Reach(string name, BindingFlags kind, object[] args)
		{
			args = args ?? new object[0];
			// Overloads are told apart only by name and argument count, so the first such method
			// wins, whereas Unity picks the Java method whose signature fits the argument types.
			MethodInfo m = type.GetMethods(BindingFlags.Public | kind).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
			if (m == null) throw new Exception("java.lang.NoSuchMethodError: " + name);
			ParameterInfo[] ps = m.GetParameters();
			object[] conv = new object[args.Length];
			for (int i = 0; i < args.Length; i++)
				conv[i] = args[i] == null || ps[i].ParameterType.IsInstanceOfType(args[i]) ? args[i] : Convert.ChangeType(args[i], ps[i].ParameterType);
			try { return m.Invoke(kind == BindingFlags.Static ? null : instance, conv); }
			catch (TargetInvocationException e) { throw e.InnerException; }
		}
		static T As<T>(object v)
		{
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)(v == null ? null : new AndroidJavaObject(v.GetType(), v));
			return v == null ? default(T) : (T)Convert.ChangeType(v, typeof(T));
		}

		public void Call(string method, params object[] args) { Reach(method, BindingFlags.Instance, args); }
		public T Call<T>(string method, params object[] args) { return As<T>(Reach(method, BindingFlags.Instance, args)); }
		public void CallStatic(string method, params object[] args) { Reach(method, BindingFlags.Static, args); }
		public T CallStatic<T>(string method, params object[] args) { return As<T>(Reach(method, BindingFlags.Static, args)); }
		public T GetStatic<T>(string field)
		{
			MemberInfo f = (MemberInfo)type.GetField(field, BindingFlags.Public | BindingFlags.Static) ?? type.GetProperty(field, BindingFlags.Public | BindingFlags.Static);
			if (f == null) throw new Exception("java.lang.NoSuchFieldError: " + field);
			return As<T>(f is FieldInfo ? ((FieldInfo)f).GetValue(null) : ((PropertyInfo)f).GetValue(null));
		}
		/// <summary>
		/// Does nothing, unlike Unity, which releases the Java reference.
		/// </summary>
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
