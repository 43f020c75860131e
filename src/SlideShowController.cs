/*
 * Plays a sequence of image-and-caption slides over a black backdrop, then raises
 * SlideShowFinished. ShowStartSlideShow and ShowFinalSlideShow build a SlideShow from Resources
 * sprites and localized strings and start SlideShowCoroutine, which runs ShowSlideShowElement for
 * each slide in turn. Each slide nests an image fade-in, one fade-in, hold and fade-out per
 * caption, and an image fade-out. Image color, TextCanvasGroup alpha and the Skip button are
 * shared by all these coroutines. Skipping stops them all, resets the visuals and raises the same
 * finished event.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class SlideShowController : MonoBehaviour
{
    public GameObject BlackBack;
    public Image Image;
    public Text Text;
    /// <summary>
    /// Fetched from the Text object in Awake; captions fade through this group's alpha, not through
    /// the Text color.
    /// </summary>
    private CanvasGroup TextCanvasGroup;
    public event Action SlideShowFinished;

    private SlideShow startSlideShow;
    private SlideShow finalSlideShow;

    public Button SkipButton;

    /// <summary>
    /// Both are white and differ only in alpha, so image fades between them change transparency
    /// alone.
    /// </summary>
    private Color emptyColor = new Color(1f, 1f, 1f, 0f);
    private Color fullColor = new Color(1f, 1f, 1f, 1f);

    private void Awake()
    {
        TextCanvasGroup = Text.GetComponent<CanvasGroup>();
        SkipButton.onClick.AddListener(SkipSlideShow);
    }

    private void OnDestroy()
    {
        SkipButton.onClick.RemoveListener(SkipSlideShow);
    }

    private void SkipSlideShow()
    {
        // Every slide coroutine was started on this component, so this also stops the nested
        // fades; without it, slides would keep playing after the skip.
        StopAllCoroutines();

        Image.color = emptyColor;
        TextCanvasGroup.alpha = 0;
        BlackBack.SetActive(false);
        SkipButton.gameObject.SetActive(false);
        
        // Raised here as well as at the natural end, so listeners get the same event either way.
        SlideShowFinished?.Invoke();
    }

    private void InitializeStartSlideShow()
    {
        startSlideShow = new SlideShow();
        // Four slides; the first and last carry two captions each, the middle two one each.
        startSlideShow.Elements = new SlideShowElement[4];
        startSlideShow.Elements[0] = new SlideShowElement { image = Resources.Load<Sprite>("SlideShow/StartSlideShow/1"), texts = new string[2] { LocalizatonManager.Instance.LocalizedTexts["slideshow_1_1"], LocalizatonManager.Instance.LocalizedTexts["slideshow_1_2"] } };
        startSlideShow.Elements[1] = new SlideShowElement { image = Resources.Load<Sprite>("SlideShow/StartSlideShow/2"), texts = new string[1] { LocalizatonManager.Instance.LocalizedTexts["slideshow_2"] } };
        startSlideShow.Elements[2] = new SlideShowElement { image = Resources.Load<Sprite>("SlideShow/StartSlideShow/3"), texts = new string[1] { LocalizatonManager.Instance.LocalizedTexts["slideshow_3"] } };
        startSlideShow.Elements[3] = new SlideShowElement { image = Resources.Load<Sprite>("SlideShow/StartSlideShow/4"), texts = new string[2] { LocalizatonManager.Instance.LocalizedTexts["slideshow_4_1"], LocalizatonManager.Instance.LocalizedTexts["slideshow_4_2"] } };
    }

    private void InitializeFinalSlideShow()
    {
        finalSlideShow = new SlideShow();
        finalSlideShow.Elements = new SlideShowElement[6];
        finalSlideShow.Elements[0] = new SlideShowElement { image = Resources.Load<Sprite>("SlideShow/FinalSlideShow/5"), texts = new string[1] { LocalizatonManager.Instance.LocalizedTexts["slideshow_5"] } };
        finalSlideShow.Elements[1] = new SlideShowElement { image = Resources.Load<Sprite>("SlideShow/FinalSlideShow/6"), texts = new string[1] { LocalizatonManager.Instance.LocalizedTexts["slideshow_6"] } };
        finalSlideShow.Elements[2] = new SlideShowElement { image = Resources.Load<Sprite>("SlideShow/FinalSlideShow/7"), texts = new string[1] { LocalizatonManager.Instance.LocalizedTexts["slideshow_7"] } };
        finalSlideShow.Elements[3] = new SlideShowElement { image = Resources.Load<Sprite>("SlideShow/FinalSlideShow/8"), texts = new string[1] { LocalizatonManager.Instance.LocalizedTexts["slideshow_8"] } };
        finalSlideShow.Elements[4] = new SlideShowElement { image = Resources.Load<Sprite>("SlideShow/FinalSlideShow/9"), texts = new string[1] { LocalizatonManager.Instance.LocalizedTexts["slideshow_9"] } };
        finalSlideShow.Elements[5] = new SlideShowElement { image = Resources.Load<Sprite>("SlideShow/FinalSlideShow/10"), texts = new string[1] { LocalizatonManager.Instance.LocalizedTexts["slideshow_10"] } };
    }

    public void ShowStartSlideShow()
    {
        InitializeStartSlideShow();
        // Starting by name passes the single SlideShow argument; the Initialize call must run
        // first so the field is filled.
        StartCoroutine("SlideShowCoroutine", startSlideShow);
    }

    public void ShowFinalSlideShow()
    {
        InitializeFinalSlideShow();
        StartCoroutine("SlideShowCoroutine", finalSlideShow);
    }

    private IEnumerator SlideShowCoroutine(SlideShow slideShow)
    {
        SkipButton.gameObject.SetActive(true);
        SkipButton.GetComponentInChildren<Text>().text = LocalizatonManager.Instance.LocalizedTexts["skip"];
        BlackBack.SetActive(true);
        Image.color = emptyColor;
        TextCanvasGroup.alpha = 0f;

        // Each yield waits for the nested slide coroutine to finish, so slides play strictly one
        // after another.
        foreach (SlideShowElement elem in slideShow.Elements)
        {
            yield return StartCoroutine("ShowSlideShowElement", elem);
        }

        SkipButton.gameObject.SetActive(false);
        BlackBack.SetActive(false);
        SlideShowFinished?.Invoke();
    }

    private IEnumerator ShowSlideShowElement(SlideShowElement element)
    {
        Image.sprite = element.image;

        // The image is fully shown before any caption starts and is hidden only after the last
        // caption has faded out.
        yield return StartCoroutine("ShowImageCoroutine");

        foreach (string txt in element.texts)
        {
            Text.text = txt;
            yield return StartCoroutine("TextCoroutine");
        }

        yield return StartCoroutine("HideImageCoroutine");
    }

    private IEnumerator ShowImageCoroutine()
    {
        float currentTime = 0f;
        float maxTime = 1f;

        while (currentTime < maxTime)
        {
            // t runs from 0 toward 1 over one second, but the last frame stays below 1, so the
            // color is snapped to fullColor after the loop.
            float t = currentTime / maxTime;
            Image.color = Color.Lerp(emptyColor, fullColor, t);

            currentTime += Time.deltaTime;
            yield return null;
        }

        Image.color = fullColor;
    }

    private IEnumerator HideImageCoroutine()
    {
        float currentTime = 0f;
        float maxTime = 1f;

        while (currentTime < maxTime)
        {
            float t = currentTime / maxTime;
            Image.color = Color.Lerp(fullColor, emptyColor, t);

            currentTime += Time.deltaTime;
            yield return null;
        }

        Image.color = emptyColor;
    }

    private IEnumerator TextCoroutine()
    {
        float currentTime = 0f;
        float maxTime = 1f;

        while (currentTime < maxTime)
        {
            float t = currentTime / maxTime;
            TextCanvasGroup.alpha = Mathf.Lerp(0f, 1f, t);

            currentTime += Time.deltaTime;
            yield return null;
        }

        // Reset so the fade-out loop below again runs for maxTime, one second.
        currentTime = 0f;
        TextCanvasGroup.alpha = 1f;
        // The hold is 0.1 s per character, clamped to 2.5–5.5 s; e.g. a 40-character caption holds
        // 4 s, for 6 s in total with both fades, and a 10-character one holds 2.5 s.
        yield return new WaitForSeconds(Mathf.Clamp(Text.text.Length * 0.1f, 2.5f, 5.5f));

        while (currentTime < maxTime)
        {
            float t = currentTime / maxTime;
            TextCanvasGroup.alpha = Mathf.Lerp(1f, 0f, t);

            currentTime += Time.deltaTime;
            yield return null;
        }

        TextCanvasGroup.alpha = 0f;
    }

    /// <summary>
    /// One slide: a sprite and the captions shown over it in order.
    /// </summary>
    private class SlideShowElement
    {
        public Sprite image;
        public string[] texts;
    }

    private class SlideShow
    {
        public SlideShowElement[] Elements;
        
        public int Count { get { return Elements.Length; } }
    }
}
