/*
 * Stands in for the Facebook SDK 6.x namespace types the game names: the Graph request method and
 * the platform pieces the iOS loader (src/Facebook/iosFacebookLoader.cs) builds on.
 */
using UnityEngine;

namespace Facebook
{
	public enum HttpMethod
	{
		GET
	}

	public interface IFacebook
	{
	}

	public class IOSFacebook : MonoBehaviour, IFacebook
	{
	}

	public enum IfNotExist
	{
		AddNew
	}

	public static class FBComponentFactory
	{
		static GameObject holder;

		// The SDK's components live on one object.
		public static T GetComponent<T>(IfNotExist ifNotExist) where T : MonoBehaviour
		{
			if (holder == null) {
				holder = new GameObject("UnityFacebookSDKPlugin");
				Object.DontDestroyOnLoad(holder);
			}
			T component = holder.GetComponent<T>();
			if (component == null && ifNotExist == IfNotExist.AddNew) {
				component = holder.AddComponent<T>();
			}
			return component;
		}
	}
}
