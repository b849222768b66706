// Stand-in for the Facebook SDK (Facebook.Unity.FB), a sign-in service, and the Facebook kit's manager (GS.FBManager):
// logged out unless the host part logs in; a posted score is only counted.
using UnityEngine;

namespace Facebook.Unity
{
	public static class FB
	{
		public static bool IsLoggedIn { get; set; }
	}
}

namespace GS
{
	public class FBManager : MonoBehaviour
	{
		public int scoresPosted;

		public void PostScore()
		{
			scoresPosted++;
		}
	}
}
