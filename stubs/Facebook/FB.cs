// Stand-in for the Facebook SDK: FB.Init loads through the game's own iOS loader; login answers not logged in unless a test logs in, and requests are only recorded.
using System;
using System.Collections.Generic;
using UnityEngine;

public class FBResult { }

public static class FB
{
	static IFacebook facebook;
	static Action onInitComplete;

	static FB()
	{
		Engine.OnReset += () => { facebook = null; onInitComplete = null; };
	}

	public interface IFacebook
	{
		bool IsLoggedIn { get; }
		void Login(string scope, Action<FBResult> callback);
		void AppRequest(string message, string title);
		void Feed(string link, string linkName, string linkCaption, string linkDescription, string picture);
	}

	/// <summary>Hands the platform's IFacebook to FB when it starts, then the init callback runs.</summary>
	public abstract class CompiledFacebookLoader : MonoBehaviour
	{
		protected abstract IFacebook fb { get; }

		void Start()
		{
			facebook = fb;
			if (onInitComplete != null)
				onInitComplete();
		}
	}

	public static class FBComponentFactory
	{
		public static T GetComponent<T>() where T : MonoBehaviour
		{
			GameObject go = GameObject.Find("FacebookComponents") ?? new GameObject("FacebookComponents");
			T component = go.GetComponent<T>();
			return component != null ? component : go.AddComponent<T>();
		}
	}

	/// <summary>No network: login fails unless a test logs in, and requests are only recorded.</summary>
	public class IOSFacebook : MonoBehaviour, IFacebook
	{
		internal bool loggedIn;
		/// <summary>What the game asked, for the host's view.</summary>
		public List<string> requests = new List<string>();

		public bool IsLoggedIn { get { return loggedIn; } }

		public void Login(string scope, Action<FBResult> callback)
		{
			callback(new FBResult());
		}

		public void AppRequest(string message, string title)
		{
			requests.Add("AppRequest: " + title + " | " + message);
		}

		public void Feed(string link, string linkName, string linkCaption, string linkDescription, string picture)
		{
			requests.Add("Feed: " + linkName + " | " + linkCaption + " | " + linkDescription + " | " + link + " | " + picture);
		}
	}

	public static void Init(Action onInitComplete, Action<bool> onHideUnity)
	{
		FB.onInitComplete = onInitComplete;
		FBComponentFactory.GetComponent<Facebook.IOSFacebookLoader>();
	}

	public static bool IsLoggedIn { get { return facebook != null && facebook.IsLoggedIn; } }

	public static void Login(string scope, Action<FBResult> callback)
	{
		facebook.Login(scope, callback);
	}

	public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds, int? maxRecipients, string data, string title, Action<FBResult> callback)
	{
		facebook.AppRequest(message, title);
	}

	public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture, string mediaSource, string actionName, string actionLink, string reference, Dictionary<string, string[]> properties, Action<FBResult> callback)
	{
		facebook.Feed(link, linkName, linkCaption, linkDescription, picture);
	}
}
