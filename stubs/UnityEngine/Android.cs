// Stand-in for UnityEngine.AndroidJavaObject/AndroidJavaClass: the Android side the game calls. The activity's targetMarket()
// answers Engine.Market; the game's DataSaveLoad instance loads and saves the whole PlayerPrefs store as one string.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		protected string className;

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		object Invoke(string methodName, object[] args)
		{
			if (className == "activity" && methodName == "targetMarket")
				return Engine.Market;
			if (className.EndsWith(".DataSaveLoad") && methodName == "instance")
				return new AndroidJavaObject("DataSaveLoad");
			if (className == "DataSaveLoad" && methodName == "loadData")
				return PlayerPrefs.Text;
			if (className == "DataSaveLoad" && methodName == "saveData" && args.Length == 1)
				return PlayerPrefs.Text = (string)args[0];
			// Any other call throws a plain Exception here, while Unity throws an
			// AndroidJavaException that carries the Java error.
			throw new Exception("java.lang.NoSuchMethodError: no method " + methodName + " in " + className);
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return (ReturnType)Invoke(methodName, args); }
		public void Call(string methodName, params object[] args) { Invoke(methodName, args); }
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return (ReturnType)Invoke(methodName, args); }

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
				return (FieldType)(object)new AndroidJavaObject("activity");
			throw new Exception("java.lang.NoSuchFieldError: no field " + fieldName + " in " + className);
		}

		/// <summary>
		/// Frees nothing in this stub, while Unity's Dispose releases the reference to the Java
		/// object.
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
}
