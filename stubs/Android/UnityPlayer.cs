// Stand-in for Unity's Android player class (com.unity3d.player.UnityPlayer): the current activity that
// the scripts reach through AndroidJavaClass, and UnitySendMessage, which delivers on the next frame.
using UnityEngine;

namespace com.unity3d.player
{
	public class UnityPlayer
	{
		/// <summary>The Android app; the host sets it (here, a HostActivity).</summary>
		public static object currentActivity;

		public static void UnitySendMessage(string gameObjectName, string methodName, string message)
		{
			Engine.post(() =>
			{
				GameObject target = GameObject.Find(gameObjectName);
				if (target == null)
				{
					System.Console.WriteLine("UnitySendMessage: no object " + gameObjectName);
					return;
				}
				target.SendMessage(methodName, message);
			});
		}
	}
}
