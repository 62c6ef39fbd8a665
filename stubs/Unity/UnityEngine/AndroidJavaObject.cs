// Stand-in for UnityEngine.AndroidJavaObject, AndroidJavaClass and AndroidJNIHelper: calls go by name to the C# stand-in whose full name is the Java class name (stubs/Unity/Sdk).
using System;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic;
		string className;
		Type type;
		object instance;

		public AndroidJavaObject(string className, params object[] args) : this(className)
		{
			if (type != null)
				instance = Activator.CreateInstance(type, Any | BindingFlags.Instance, null, args, null);
		}

		internal AndroidJavaObject(string className)
		{
			this.className = className;
			type = typeof(AndroidJavaObject).Assembly.GetType(className);
			// An unknown class only logs here; Unity throws an AndroidJavaException.
			if (type == null)
				Debug.Log("AndroidJavaObject: no stand-in for Java class " + className);
		}

		internal AndroidJavaObject(object instance)
		{
			this.instance = instance;
			type = instance.GetType();
			className = type.FullName;
		}

		object Invoke(string methodName, object[] args, BindingFlags kind)
		{
			args = args ?? new object[0];
			MethodInfo m = type == null ? null : Array.Find(type.GetMethods(Any | kind), x => x.Name == methodName && x.GetParameters().Length == args.Length);
			// A missing method only logs and returns null here; Unity throws.
			if (m == null)
			{
				Debug.Log("AndroidJavaObject: " + className + "." + methodName + " is not in the stand-in; nothing done");
				return null;
			}
			return m.Invoke(instance, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		static T Result<T>(object r)
		{
			if (r != null && typeof(T) == typeof(AndroidJavaObject) && !(r is AndroidJavaObject))
				r = new AndroidJavaObject(r);
			return r == null ? default(T) : (T)r;
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return Result<T>(Invoke(methodName, args, BindingFlags.Instance));
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Invoke(methodName, args, BindingFlags.Static);
		}

		public T GetStatic<T>(string fieldName)
		{
			FieldInfo f = type == null ? null : type.GetField(fieldName, Any | BindingFlags.Static);
			if (f == null)
				Debug.Log("AndroidJavaObject: " + className + "." + fieldName + " is not in the stand-in");
			return Result<T>(f == null ? null : f.GetValue(null));
		}

		/// <summary>
		/// Releases nothing, unlike Unity, which frees the Java reference.
		/// </summary>
		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}

	public static class AndroidJNIHelper
	{
		public static bool debug { get; set; }
	}
}
