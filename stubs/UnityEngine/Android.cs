// Stand-in for Unity's engine API (UnityEngine): the Java bridge, answering as Unity does off
// Android: there is no Java here, so objects can be made but every call or field read gives the
// default value of its type (null for an object).
using System;

namespace UnityEngine
{
	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}

	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string class_name, params object[] args) { }

		public T Call<T>(string method_name, params object[] args) { return default(T); }
		public void Call(string method_name, params object[] args) { }
		public T Get<T>(string field_name) { return default(T); }
		public T CallStatic<T>(string method_name, params object[] args) { return default(T); }
		public void CallStatic(string method_name, params object[] args) { }
		public T GetStatic<T>(string field_name) { return default(T); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string class_name) : base(class_name) { }
	}
}
