using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the screen to black and back with a full-screen image, and shows the interstitial ad.
/// </summary>
public class ScreenFader : MonoBehaviour
{
    public Image fadeImage;
    /// <summary>
    /// Alpha per second, so 2 fades in half a second.
    /// </summary>
    public float fadeSpeed = 2f;
    internal bool FadingInDone;
    private float fadeDirection;

    public void StartFadeIn()
    {
        FadingInDone = false;
        fadeDirection = 1f;
    }

    public void StartFadeOut()
    {
        fadeDirection = -1f;
    }

    public void ShowAdvertisement()
    {
        AdsHandler.Instance.ShowInterstitial();
    }

    /// <summary>
    /// Fading in runs on scaled time. Fading out runs on unscaled time, because the game over
    /// pauses time right after it starts.
    /// </summary>
    void Update()
    {
        Color color = fadeImage.color;

        if (fadeDirection > 0f)
        {
            color.a = Mathf.Clamp(color.a + fadeSpeed * Time.deltaTime, 0f, 1f);
            FadingInDone = color.a >= 1f;
        }
        else if (fadeDirection < 0f)
        {
            color.a = Mathf.Clamp(color.a - fadeSpeed * Time.unscaledDeltaTime, 0f, 1f);
        }

        fadeImage.color = color;
    }
}
