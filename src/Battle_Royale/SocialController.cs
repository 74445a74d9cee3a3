/*
 * Starts local user authentication through Unity's Social API when Init is called, and only logs
 * whether it succeeded.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Battle_Royale
{
    public class SocialController
    {

        public virtual void Init()
        {
            Social.localUser.Authenticate(onProcessAuthentication);
        }

        private void onProcessAuthentication(bool success)
        {
            Debug.Log("onProcessAuthentication: " + success);

        }

    }
}
