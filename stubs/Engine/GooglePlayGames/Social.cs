// Stand-in for Unity's Social API with the Google Play Games sign-in behind it, a plain stand-in
// for the sign-in service: Social.localUser.Authenticate signs in at once as the user id of the
// setting GAME_USER_ID (environment variable; default "player"). The callback runs on the next
// frame, as the real service answers later, so a caller that retries from its callback cannot recurse.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
        string id { get; }
        string userName { get; }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        static readonly LocalUser s_LocalUser = new LocalUser();

        public static ILocalUser localUser => s_LocalUser;

        /// <summary>Signs the local user out (Play Games SignOut).</summary>
        internal static void SignOut() { s_LocalUser.SignOut(); }

        sealed class LocalUser : ILocalUser
        {
            string m_Id = "";
            bool m_Authenticated;

            public bool authenticated => m_Authenticated;
            public string id => m_Id;
            public string userName => m_Id;

            public void Authenticate(Action<bool> callback)
            {
                Engine.Post(() =>
                {
                    m_Id = Environment.GetEnvironmentVariable("GAME_USER_ID") ?? "player";
                    m_Authenticated = true;
                    callback?.Invoke(true);
                });
            }

            internal void SignOut()
            {
                m_Authenticated = false;
                m_Id = "";
            }
        }
    }
}
