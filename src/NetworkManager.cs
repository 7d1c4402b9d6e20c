/*
 * Static helpers send HTTP requests through UniRx's ObservableWWW and pass the response text to
 * the caller's callback. Each request times out after eight seconds and is retried before it
 * fails. WWW errors are logged and swallowed, other errors go through ErrorResponse, and both
 * paths run the optional error callback.
 */
using UnityEngine;
using System;
using UniRx;
using UnityEngine.Events;

// <summary>
/// Network Manager
/// </summary>
public class NetworkManager : MonoBehaviour 
{
	/// <summary>
	/// Prefix joined to the relative uri in CallServerPost and CallServerGet; CallHttpGet does not
	/// use it.
	/// </summary>
	public static string AppUrl = "https://gameserver.example/api/";

	public static void CallServerPost(string uri , WWWForm form , KonbiniRes res , KonbiniErrorRes errorRes = null)
	{
		// CatchIgnore swallows a WWWErrorException, so the stream ends without calling res, while
		// timeouts and other errors reach the onError handler.
		ObservableWWW.Post(AppUrl + uri , form)
			.Timeout(System.TimeSpan.FromSeconds( 8 ))
			.OnErrorRetry((Exception ex ) => { Debug.Log("OnErrorRetry " + AppUrl + uri);} , 2
				,System.TimeSpan.FromSeconds(1))
			.CatchIgnore((WWWErrorException ex) =>
				{
					Debug.Log("KONBINI CallServerPost called");
					Debug.Log(uri);
					Debug.LogException(ex);
					if(errorRes != null)
						errorRes();
				})
			.Subscribe((string x ) =>
				{
					res(x);
				} ,
				(Exception ex) => 
				{
					ErrorResponse(ex , errorRes);
				});
	}

	public static void CallServerGet(string uri , KonbiniRes res , KonbiniErrorRes errorRes = null)
	{

		ObservableWWW.Get(AppUrl + uri)
			.Timeout(System.TimeSpan.FromSeconds( 8 ))
			.OnErrorRetry((Exception ex ) => { Debug.Log("OnErrorRetry " + AppUrl + uri);} , 2
				,System.TimeSpan.FromSeconds(1))
			.CatchIgnore((WWWErrorException ex) =>
				{
					if(errorRes != null)
						errorRes();
					Debug.Log("KONBINI CallServerGet called");
					Debug.Log(uri);
					Debug.LogException(ex);
				})
			.Subscribe((string x ) =>
				{
					res(x);
				} ,
				(Exception ex) => 
				{
					ErrorResponse(ex , errorRes);
				});
	}


	public static void CallHttpGet(string uri , KonbiniRes res , KonbiniErrorRes errorRes = null)
	{
		// Treats uri as a full address and pauses four seconds between retries, logging nothing.
		ObservableWWW.Get(uri)
			.Timeout(System.TimeSpan.FromSeconds( 8 ))
			.OnErrorRetry(
				(Exception ex ) => 
					{
					
					} ,  3
				, System.TimeSpan.FromSeconds(4)
				)
			.CatchIgnore((WWWErrorException ex) =>
				{
					if(errorRes != null)
						errorRes();
				})
			.Subscribe((string x ) =>
				{
					res(x);
				} ,
				(Exception ex) => 
				{
					ErrorResponse(ex , errorRes);
				});
	}

	static void ErrorResponse(Exception ex , KonbiniErrorRes errorRes ) 
	{
		Debug.Log("Konbini ErrorResponse called");
		Debug.LogException(ex);
		if(errorRes != null)
			errorRes();
	}

	/// <summary>
	/// A null result means the server reported no error.
	/// </summary>
	public static string CheckError(SimpleJSON.JSONNode resData)
	{
		if(resData["Error"] != null)
		{
			return (string) resData["Msg"];
		}
		return null;
	}
}
