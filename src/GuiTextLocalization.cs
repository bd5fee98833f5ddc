/*
 * Keeps a UI Text in step with the selected language. It subscribes to OnLocalChanged in Awake and
 * unsubscribes in OnDestroy. On every change it sets the language font and the text looked up by
 * key.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuiTextLocalization : MonoBehaviour {
    [SerializeField] private string key;

    public string Key {
        get {
            return key;
        }
        set {
            key = value;
        }
    }

    private Text target;

    void Awake() {
        LocalizationManager.OnLocalChanged += UpdateLocalization;
    }

    void Start() {
        UpdateLocalization();
    }

    void OnDestroy() {
        LocalizationManager.OnLocalChanged -= UpdateLocalization;
    }

    public Text Target {
        get {
            return target ?? (target = GetComponent<Text>());
        }
    }

    public void UpdateLocalization() {
        Target.font = LocalizationFontController.Instance.CurrentFont;
        // An empty key keeps the existing text but still receives the language font.
        if(key == string.Empty) {
            return;
        }
        Target.text = LocalizationManager.GetText(key);
        // Rebuilds the parent layout at once so containers fit the new text length. This requires
        // the parent to have a RectTransform.
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform.parent.GetComponent<RectTransform>());
    }
}
