// Stand-in for the native dialog plug-in (MobileNativePopups): the dialog is written to the log.
using UnityEngine;

namespace MobileNativePopups
{
	public static class NativeDialog
	{
		public static void Show(string title, string message)
		{
			Debug.Log("Popup: " + title + " - " + message);
		}
	}
}
