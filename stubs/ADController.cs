// Stand-in for the app's ad display: prints the ad it is given instead of showing it.
using System;

public class ADController
{
	public static void loadAD(string picUrl, string link) => Console.WriteLine("ad: " + picUrl + " " + link);
}
