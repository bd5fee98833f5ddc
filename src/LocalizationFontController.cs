/*
 * Persistent singleton that returns the Cyrillic font when the selected language value is the
 * Russian one and the Latin font otherwise.
 */
using UnityEngine;

public class LocalizationFontController : MonoBehaviour {
    public static LocalizationFontController Instance;

    [SerializeField] private Font cyrillicFont;
    [SerializeField] private Font latinFont;

    private void Awake() {
        // The first instance becomes Instance; a later one destroys its own object.
        if(Instance == null)
            Instance = this;
        else if(Instance != this)
            Destroy(gameObject);

        DontDestroyOnLoad(gameObject);
    }

    public Font CurrentFont {
        get {
            return (LocalizationManager.Instance.LocaleValue.Equals("MS_Settings_Languages_russian")) ? cyrillicFont : latinFont;
        }
    }
}
