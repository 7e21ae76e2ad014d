using UnityEngine;
using UnityEngine.UI;

namespace LANRIDOR
{
    /// <summary>
    /// The game scene's manager: money (crystals, kept in PlayerPrefs), scores and xp for the
    /// counters, the info text, and the start-up that loads the balance data and initializes the
    /// shops.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        private static GameManager instance;
        public static GameManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<GameManager>();
                }
                return instance;
            }
        }

        /// <summary>
        /// Sheet id of the balance data; null means no balance data is loaded.
        /// </summary>
        public static string balanceSheetId = "AnimalBalance";

        public Transform mapMarksContainer;
        public Text infoText;

        public int crystals;
        public int scores;
        public int xp;

        public int standartReward;
        public int paidVersionStartMoney;

        void Awake()
        {
            // The inspector values stand until something has been saved.
            crystals = PlayerPrefs.GetInt("crystals", crystals);
            xp = PlayerPrefs.GetInt("xp", xp);
        }

        /// <summary>
        /// Loads the balance data, then initializes every shop under this object (shown or not), so
        /// saved skins and ability levels apply before any shop is opened.
        /// </summary>
        void Start()
        {
            if (CloudHelper.Instance != null)
            {
                CloudHelper.Instance.LoadData();
            }

            // A panel initializes when shown, and its previews need it active, so each hidden one
            // is shown for a moment.
            foreach (var shop in GetComponentsInChildren<ShopPanel>(true))
            {
                bool shown = shop.gameObject.activeSelf;
                shop.gameObject.SetActive(true);
                shop.gameObject.SetActive(shown);
            }
        }

        public void AddMoney(int amount)
        {
            crystals += amount;
            PlayerPrefs.SetInt("crystals", crystals);
        }

        /// <summary>
        /// Spends price only when there are enough crystals; returns whether it did.
        /// </summary>
        public bool Buy(int price)
        {
            if (crystals < price)
            {
                return false;
            }

            crystals -= price;
            PlayerPrefs.SetInt("crystals", crystals);
            return true;
        }

        public void ShowInfo(string message)
        {
            if (infoText != null)
            {
                infoText.text = message;
            }
        }
    }
}
