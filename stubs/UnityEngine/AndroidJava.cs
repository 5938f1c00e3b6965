// Stands in for the Unity engine's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy): no Java host, so calls do nothing and reads give defaults.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args)
		{
		}

		public void Call(string methodName, params object[] args)
		{
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			return default(ReturnType);
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			return default(ReturnType);
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			return default(FieldType);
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

	// A C# object standing in for a Java interface.
	public class AndroidJavaProxy
	{
		public AndroidJavaProxy(string javaInterface)
		{
		}
	}
}
