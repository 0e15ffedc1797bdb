// Stand-in for the Umeng analytics SDK (Umeng.GA, Umeng.Analytics): prints each event instead of
// sending it.
using System;

namespace Umeng
{
	public static class GA
	{
		public static void StartLevel(string level) => Console.WriteLine("umeng: StartLevel " + level);
		public static void FinishLevel(string level) => Console.WriteLine("umeng: FinishLevel " + level);
	}

	public static class Analytics
	{
		public static void StartWithAppKeyAndChannelId(string appKey, string channelId) => Console.WriteLine("umeng: StartWithAppKeyAndChannelId " + appKey + " " + channelId);
		public static void SetLogEnabled(bool value) => Console.WriteLine("umeng: SetLogEnabled " + value);
	}
}
