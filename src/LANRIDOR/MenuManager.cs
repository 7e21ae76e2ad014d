using UnityEngine;

namespace LANRIDOR
{
    public enum CounterType
    {
        Scores,
        Crystals,
        Xp
    }

    /// <summary>
    /// The menu scene's saved crystals and xp, shown by the counters.
    /// </summary>
    public class MenuManager : MonoBehaviour
    {
        public int crystals;
        public int scores;
        public int xp;

        void Awake()
        {
            crystals = PlayerPrefs.GetInt("crystals", crystals);
            xp = PlayerPrefs.GetInt("xp", xp);
        }
    }
}
