// Stands in for the Unity engine's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy): no Java host, so calls do nothing and reads give defaults.
using System;
using System.Reflection;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject : IDisposable
	{
		private readonly string m_ClassName;

		protected AndroidJavaObject()
		{
			m_ClassName = "";
		}

		public AndroidJavaObject(string className, params object[] args)
		{
			m_ClassName = className;
		}

		public void Call(string methodName, params object[] args)
		{
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			return default(ReturnType);
		}

		public void CallStatic(string methodName, params object[] args)
		{
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			return default(ReturnType);
		}

		public FieldType Get<FieldType>(string fieldName)
		{
			return default(FieldType);
		}

		public void Set<FieldType>(string fieldName, FieldType val)
		{
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			return default(FieldType);
		}

		public void SetStatic<FieldType>(string fieldName, FieldType val)
		{
		}

		public IntPtr GetRawObject()
		{
			return IntPtr.Zero;
		}

		public IntPtr GetRawClass()
		{
			return IntPtr.Zero;
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
			: base(className)
		{
		}
	}

	// A C# object standing in for a Java interface; Java calls arrive through Invoke.
	public class AndroidJavaProxy
	{
		public readonly AndroidJavaClass javaInterface;

		public AndroidJavaProxy(string javaInterface)
		{
			this.javaInterface = new AndroidJavaClass(javaInterface);
		}

		public AndroidJavaProxy(AndroidJavaClass javaInterface)
		{
			this.javaInterface = javaInterface;
		}

		// Calls this object's public or private method of that name with the arguments.
		public virtual AndroidJavaObject Invoke(string methodName, object[] args)
		{
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null)
				throw new Exception("No such proxy method: " + GetType().Name + "." + methodName);
			return method.Invoke(this, args) as AndroidJavaObject;
		}
	}
}
