/*
 * Declares the platform hooks a Play Games client needs: a platform configuration, a per-player
 * token client, and a callback-based player-stats fetch.
 */
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.OurUtils;
using GooglePlayGames.Native.PInvoke;

namespace GooglePlayGames
{
	internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
	
	internal interface IClientImpl {
		
		GooglePlayGames.Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration ();
		
		TokenClient CreateTokenClient (string playerId, bool reset);
		
		void GetPlayerStats (IntPtr apiClientPtr, Action<CommonStatusCodes, GooglePlayGames.BasicApi.PlayerStats> callback);
	}
}
