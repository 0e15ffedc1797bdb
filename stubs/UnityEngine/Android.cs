// Stand-in for the Unity engine's Java bridge (UnityEngine.AndroidJavaClass, AndroidJavaObject): the
// "Java" classes are the .NET types of the same full name, and a call goes to the method of that name
// and argument count. Written from what the scripts call; it is not Unity's code.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		readonly object target;

		internal AndroidJavaObject(object target) { this.target = target; }

		public void Call(string methodName, params object[] args) => invoke(methodName, args);

		public T Call<T>(string methodName, params object[] args)
		{
			object result = invoke(methodName, args);
			return result == null ? default : (T)result;
		}

		object invoke(string methodName, object[] args)
		{
			args ??= new object[] { null };
			MethodInfo method = target.GetType().GetMethods().FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
			if (method == null)
			{
				throw new MissingMethodException(target.GetType().Name, methodName);
			}
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		readonly Type type;

		public AndroidJavaClass(string className) : base(null)
		{
			type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null)
				?? throw new TypeLoadException("no class " + className);
		}

		/// <summary>A static field; an object asked for as AndroidJavaObject comes wrapped.</summary>
		public T GetStatic<T>(string fieldName)
		{
			object value = type.GetField(fieldName).GetValue(null);
			return typeof(T) == typeof(AndroidJavaObject) && !(value is AndroidJavaObject) ? (T)(object)new AndroidJavaObject(value) : (T)value;
		}
	}
}
