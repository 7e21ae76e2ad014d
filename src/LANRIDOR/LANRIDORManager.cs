/*
 * Small UI components. CounterUpdater writes scores, crystals or xp into its Text each frame,
 * reading from the GameManager when one exists at Start and from the MenuManager otherwise.
 * DailyReward shows one day image's sprite. LANRIDORMenu has no members.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LANRIDOR
{
    public class CounterUpdater : MonoBehaviour
    {
        public CounterType counterType;

        private MenuManager mm;
        private GameManager gm;

        private bool isGame = false;

        Text text;
        void Start()
        {
            mm = FindObjectOfType<MenuManager>();
            gm = FindObjectOfType<GameManager>();

            // The source is fixed at Start; a GameManager that appears later is not picked up.
            if (gm != null)
            {
                isGame = true;
            }

            text = GetComponent<Text>();
        }

        void Update()
        {
            if (counterType == CounterType.Scores)
            {
                text.text = (!isGame) ? mm.scores.ToString() : gm.scores.ToString();
            }
            else if (counterType == CounterType.Crystals)
            {
                text.text = (!isGame) ? mm.crystals.ToString() : gm.crystals.ToString();
            }
            else if (counterType == CounterType.Xp)
            {
                text.text = (!isGame) ? mm.xp.ToString() : gm.xp.ToString();
            }
        }
    }

    public class DailyReward : MonoBehaviour 
    {
        public Image[] dayImages;
        public Image todayImage;

        public int currentDay;

        void GetCurrentDay()
        {
            // The day is always 0, so todayImage always shows the first image, and dayImages must
            // not be empty.
            currentDay = 0;
        }

        void Start()
        {
            GetCurrentDay();

            todayImage.sprite = dayImages[currentDay].sprite;
        }
    }

    public class LANRIDORMenu : MonoBehaviour
    {
    }
}
