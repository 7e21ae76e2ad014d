using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The cooldown under an ability's button (on a child of the Button). A click keeps the button not
/// interactable for CD_multiplier minutes of game time while the image fill runs from 1 down to 0.
/// </summary>
public class btnCd : MonoBehaviour
{
    public float CD_multiplier = 1f;
    public Image image;

    private Button button;
    private float startTime;
    private bool coolingDown;

    private void Awake()
    {
        button = GetComponentInParent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(StartCoolDown);
        }
    }

    private void OnEnable()
    {
        // Hiding the button stops the coroutine; the cooldown goes on from where the clock is.
        if (coolingDown)
        {
            StartCoroutine(CoolDownCoroutine());
        }
    }

    private void StartCoolDown()
    {
        startTime = Time.time;
        if (!coolingDown)
        {
            coolingDown = true;
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(CoolDownCoroutine());
            }
        }
    }

    private IEnumerator CoolDownCoroutine()
    {
        // CD_multiplier is read every frame, so a value set by another listener of the same click
        // (HowlAbility) counts whichever listener ran first.
        while (Time.time < startTime + CD_multiplier * 60f)
        {
            button.interactable = false;
            if (image != null)
            {
                image.fillAmount = 1f - (Time.time - startTime) / (CD_multiplier * 60f);
            }
            yield return null;
        }

        coolingDown = false;
        if (image != null)
        {
            image.fillAmount = 0;
        }
        button.interactable = true;
    }
}
