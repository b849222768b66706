// Stand-in for the internet reachability plug-in: answers from the device's reachability, which the host part sets.
using UnityEngine;

public static class SkeletonIRVExample
{
	public static bool HasInternet()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}
}
