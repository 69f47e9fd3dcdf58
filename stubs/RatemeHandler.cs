// Stand-in for the rating prompt plugin: it logs the prompt instead of showing it.
using UnityEngine;

namespace WelbeVel.Rateme
{
    public class RatemeHandler
    {
        private static RatemeHandler _Instance;
        public static RatemeHandler Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new RatemeHandler();
                return _Instance;
            }
        }

        public void SecureShowNow()
        {
            Debug.Log("Rate me: please rate the game");
        }
    }
}
