// Stand-in for the Google Play Games plugin, not the plugin: the Android side of the NativeClient,
// for a local stand-in player, and the plugin types that the files in src/ name.
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native.PInvoke;

namespace GooglePlayGames.Android
{
    internal class AndroidClient : IClientImpl
    {
        public PlatformConfiguration CreatePlatformConfiguration()
        {
            OurUtils.Logger.d("Android platform configured.");
            return new PlatformConfiguration();
        }

        public TokenClient CreateTokenClient(string playerId, bool reset) => new AndroidTokenClient(playerId);

        public void GetPlayerStats(IntPtr apiClientPtr, Action<CommonStatusCodes, PlayerStats> callback) => callback(CommonStatusCodes.Success, new PlayerStats());
    }

    internal class AndroidTokenClient : TokenClient
    {
        readonly string playerId;

        internal AndroidTokenClient(string playerId) => this.playerId = playerId;

        /// <summary>
        /// The email is built from the player id here, not taken from a signed-in account as in the
        /// plugin.
        /// </summary>
        public string GetEmail() => playerId + "@localhost";

        public void GetEmail(Action<CommonStatusCodes, string> callback) => callback(CommonStatusCodes.Success, GetEmail());

        public string GetAccessToken() => string.Empty;

        public void GetIdToken(string serverClientId, Action<string> idTokenCallback) => idTokenCallback(string.Empty);

        public void SetRationale(string rationale) { }
    }
}

namespace GooglePlayGames.Native.PInvoke
{
    internal class PlatformConfiguration { }
}

namespace GooglePlayGames.BasicApi
{
    public enum CommonStatusCodes
    {
        Success = 0
    }

    public class PlayerStats { }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }

    public class GoogleApiClient { }

    public class PendingResult<R> { }
}
