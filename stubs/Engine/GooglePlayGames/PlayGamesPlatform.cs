// Stand-in for the Google Play Games plug-in, a plain stand-in: the platform object the game
// configures and activates, and its SignOut. Signing in itself goes through Social.localUser
// (see Social.cs), which always succeeds here.
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public static readonly PlayGamesClientConfiguration DefaultConfiguration = new Builder().Build();

        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform
    {
        static PlayGamesPlatform s_Instance;

        /// <summary>
        /// The configuration is ignored in this stub, whereas the plug-in's platform keeps it for
        /// its client.
        /// </summary>
        PlayGamesPlatform(PlayGamesClientConfiguration configuration) { }

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (s_Instance == null) s_Instance = new PlayGamesPlatform(PlayGamesClientConfiguration.DefaultConfiguration);
                return s_Instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (s_Instance != null)
            {
                if (DebugLogEnabled) Debug.LogWarning("PlayGamesPlatform already initialized. Ignoring this call.");
                return;
            }
            s_Instance = new PlayGamesPlatform(configuration);
        }

        /// <summary>
        /// Unlike the plug-in, whose Activate makes the platform Social.Active, this stub only
        /// returns the instance.
        /// </summary>
        public static PlayGamesPlatform Activate()
        {
            if (DebugLogEnabled) Debug.Log("Activating PlayGamesPlatform.");
            return Instance;
        }

        public void SignOut()
        {
            if (DebugLogEnabled) Debug.Log("PlayGamesPlatform.SignOut");
            Social.SignOut();
        }
    }
}
