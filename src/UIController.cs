using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen fades and the progress bar; both run on unscaled time when asked, so they work while the
/// game is paused.
/// </summary>
public class UIController : MonoBehaviour
{
    private static UIController instance;
    public static UIController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<UIController>();
            }
            return instance;
        }
    }

    public Image fadeImage;
    public GameObject progressPanel;
    public Image progressIcon;
    public Image progressFill;

    private Coroutine fadeCoroutine;
    private Coroutine progressCoroutine;

    /// <summary>
    /// Fades the full-screen image to target over seconds of real time; a new fade replaces a
    /// running one.
    /// </summary>
    public void FadeTo(Color target, float seconds)
    {
        if (fadeCoroutine != null)
        {
            StopCoroutine(fadeCoroutine);
        }
        fadeCoroutine = StartCoroutine(FadeCoroutine(target, seconds));
    }

    IEnumerator FadeCoroutine(Color target, float seconds)
    {
        Color start = fadeImage.color;
        float startTime = Time.unscaledTime;
        float t = 0;

        while (t < 1)
        {
            t = seconds > 0 ? (Time.unscaledTime - startTime) / seconds : 1;
            fadeImage.color = Color.Lerp(start, target, t);
            yield return null;
        }

        fadeCoroutine = null;
    }

    /// <summary>
    /// Shows the icon and fills the bar from one value to the other over seconds, then hides the
    /// panel.
    /// </summary>
    public void ShowProgressBar(Sprite icon, float from, float to, float seconds, bool unscaledTime)
    {
        if (progressCoroutine != null)
        {
            StopCoroutine(progressCoroutine);
        }
        progressCoroutine = StartCoroutine(ProgressCoroutine(icon, from, to, seconds, unscaledTime));
    }

    IEnumerator ProgressCoroutine(Sprite icon, float from, float to, float seconds, bool unscaledTime)
    {
        progressIcon.sprite = icon;
        progressFill.fillAmount = from;
        progressPanel.SetActive(true);

        float startTime = unscaledTime ? Time.unscaledTime : Time.time;
        float t = 0;

        while (t < 1)
        {
            yield return null;
            float now = unscaledTime ? Time.unscaledTime : Time.time;
            t = seconds > 0 ? Mathf.Clamp01((now - startTime) / seconds) : 1;
            progressFill.fillAmount = Mathf.Lerp(from, to, t);
        }

        progressPanel.SetActive(false);
        progressCoroutine = null;
    }
}
