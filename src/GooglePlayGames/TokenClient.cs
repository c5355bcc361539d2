/*
 * Declares ways to obtain a player's email, access token and ID token, directly or through
 * callbacks, and to set a rationale string.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
	internal interface TokenClient {

		string GetEmail ();

		void GetEmail (Action<CommonStatusCodes,string> callback);

		string GetAccessToken ();

		void GetIdToken (string serverClientId, Action<string> idTokenCallback);

		void SetRationale (string rationale);
	}
}
