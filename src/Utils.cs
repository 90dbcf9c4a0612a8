/*
 * Declares a native iOS share entry point. ShowShare calls shareText on the current Unity Android
 * activity with the message and link, and disposes both Java handles afterward.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class Utils : MonoBehaviour
{
	[DllImport ("__Internal")]
	public static extern void iOSShare(string subject, string text);

	public static void ShowShare(string msg, string link) 
	{

		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
		{
			jo.Call("shareText", msg, link);
		}
	}
}
