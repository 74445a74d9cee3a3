// Stand-in for Unity's UnityEngine.Social and UnityEngine.SocialPlatforms (ILocalUser, IAchievement): no
// social platform here, so sign-in fails (calls back false on a later frame) (see README.md).
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; set; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static ILocalUser localUser { get; } = new LocalUser();

        public static IAchievement CreateAchievement() => new Achievement();

        private sealed class LocalUser : ILocalUser
        {
            public bool authenticated => false;

            public void Authenticate(Action<bool> callback) => StandInPump.Later(() => callback?.Invoke(false));
        }

        private sealed class Achievement : IAchievement
        {
            public string id { get; set; }
        }
    }
}
