// Stands in for SocialConnector (the share sheet for Facebook, Twitter and LINE): a host stand-in where the apps are present and a share is only logged.
using UnityEngine;

namespace SocialConnector
{
	public static class SocialConnector
	{
		public static bool IsFaceBookInstalled()
		{
			return true;
		}

		public static bool IsTwitterInstalled()
		{
			return true;
		}

		public static bool IsLineInstalled()
		{
			return true;
		}

		public static void FaceBookShare(string text, string url, string textureUrl)
		{
			Share("Facebook", text, url, textureUrl);
		}

		public static void TwitterShare(string text, string url, string textureUrl)
		{
			Share("Twitter", text, url, textureUrl);
		}

		public static void LineShare(string text, string url, string textureUrl)
		{
			Share("LINE", text, url, textureUrl);
		}

		static void Share(string app, string text, string url, string textureUrl)
		{
			Debug.Log("SocialConnector: share to " + app + " text=" + text + " url=" + url + " image=" + textureUrl);
		}
	}
}
