// Stand-in for Trollpants.CloudOnce.Cloud (CloudOnce), for running the game without Unity.
// Sign-in always succeeds; there is no cloud save.
using Trollpants.CloudOnce.Internal;
using UnityEngine.Events;

namespace Trollpants.CloudOnce
{
    public static class Cloud
    {
        private static readonly GenericAchievementsWrapper achievements = new GenericAchievementsWrapper();

        public static event UnityAction<bool> OnSignedInChanged;

        // Never raised: sign-in does not fail here.
        public static event UnityAction OnSignInFailed
        {
            add { }
            remove { }
        }

        public static bool IsSignedIn { get; private set; }

        public static GenericAchievementsWrapper Achievements
        {
            get { return achievements; }
        }

        /// <summary>
        /// activateCloudSave and autoCloudLoad are ignored here, unlike CloudOnce, which uses them
        /// to turn on cloud saving and to load after sign-in.
        /// </summary>
        public static void Initialize(bool activateCloudSave = true, bool autoSignIn = true, bool autoCloudLoad = true)
        {
            if (autoSignIn)
                SignIn(autoCloudLoad);
        }

        public static void SignIn(bool autoCloudLoad = true, UnityAction<bool> callback = null)
        {
            if (!IsSignedIn)
            {
                IsSignedIn = true;
                if (OnSignedInChanged != null)
                    OnSignedInChanged(true);
            }
            if (callback != null)
                callback(true);
        }
    }
}
