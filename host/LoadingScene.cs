/*
 * Builds the loading screen in code: a canvas holding a background, a logo, a wheel image and a
 * waiting label. It then creates a loader object that is given those parts, and one GameObject for
 * each manager component.
 */
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// Scene 0: the loading screen, and the managers that persist across scenes.
    /// </summary>
    internal static class LoadingScene
    {
        public static void Build()
        {
            GameObject canvas = Ui("Loading Canvas", null, 540, 960, 1080, 1920);
            canvas.Add<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);
            GameObject background = Picture("Background", canvas.transform, 0, 0, 1080).gameObject;
            // The background starts hidden, and after this method it is reachable only through the
            // loader, which receives it under the name bg.
            background.SetActive(false);
            // The logo and the wait text get a CanvasGroup, which sets one alpha for an object and
            // all its children, so each can be faded as a whole.
            CanvasGroup logo = Picture("Logo", canvas.transform, 0, 500, 400).gameObject.Add<CanvasGroup>();
            Transform wheel = Picture("Wheel", canvas.transform, 0, 0, 300).transform;
            CanvasGroup wait = Label("Wait Text", canvas.transform, "GUI_Loading_Wait", 0, -400).gameObject.Add<CanvasGroup>();

            new GameObject("Loader").Add<LoaderAnimationController>()
                .Set("bg", background)
                .Set("logoText", logo)
                .Set("wheel", wheel)
                .Set("waitText", wait);

            new GameObject("AdManager").Add<AdManager>();
            new GameObject("AnalyticsManager").Add<AnalyticsManager>();
            new GameObject("VkManager").Add<VkManager>();
            new GameObject("LocalizationFontController").Add<LocalizationFontController>()
                .Set("cyrillicFont", new Font("Cyrillic"))
                .Set("latinFont", new Font("Latin"));
            new GameObject("UnityMainThreadDispatcher").Add<UnityMainThreadDispatcher>();
        }
    }
}
