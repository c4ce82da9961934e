// Stand-in for Unity's AndroidJavaClass / AndroidJavaObject: there is no Java VM here, so a call or
// static field whose result is a Java object gives a blank AndroidJavaObject, other results give the
// default value, and other calls do nothing.
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public T Call<T>(string methodName, params object[] args)
		{
			return Result<T>();
		}

		public void Call(string methodName, params object[] args)
		{
		}

		protected static T Result<T>()
		{
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject() : default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
		}

		public T GetStatic<T>(string fieldName)
		{
			return Result<T>();
		}
	}
}
