/*
 * Loads translated strings from the "localization" CSV in Resources and returns them for the
 * selected language. The first row maps each language column header to its index, and each later
 * row becomes a container keyed by its first cell. The language is stored in PlayerPrefs as a
 * settings value and converted to a column key (RU or EN) for lookups. SelectLanguage saves it and
 * raises OnLocalChanged so listeners refresh. The table loads on the first getText call.
 */
using CustomTools.Extensions.Core;
using CustomTools.Extensions.Core.Action;
using CustomTools.ReadWriteCsv;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

[Serializable]
public class LocalizationTextContainer {
    public readonly string textId;
    public readonly Dictionary<string, string> textLocals;

    /// <summary>
    /// Each locale cell becomes that locale's text, with the two characters backslash-n replaced by
    /// a real newline. A cell that cannot be read, such as one in a row shorter than the header, is
    /// logged and left out, so a later lookup for that locale throws.
    /// </summary>
    public LocalizationTextContainer(CsvRow data, Dictionary<string, int> locales) {
        this.textId = data[0];
        this.textLocals = new Dictionary<string, string>();
        foreach(var locale in locales) {
            try {
                this.textLocals.Add(locale.Key, data[locale.Value].Replace(@"\n", '\n'.ToString()));
            } catch(Exception ex) {
                Debug.LogError("LocalizationText " + this.textId + "|" + locale.Key + "|" + locale.Value + "|" + data + " Exeption: " + ex.Message);
            }
        }
    }

    public string GetCurrentText() {
        return this.textLocals[LocalizationManager.Instance.Locale];
    }
}

public class LocalizationManager {
    private Dictionary<string, LocalizationTextContainer> localizationDictionary;
    private Dictionary<string, int> localesList;
    private string[] languages;
    public static event Action OnLocalChanged;
    private static LocalizationManager instance;

    /// <summary>
    /// Created on first access; the class is not a MonoBehaviour, so it needs no scene object.
    /// </summary>
    public static LocalizationManager Instance {
        get {
            if(instance == null) {
                instance = new LocalizationManager();
            }
            return instance;
        }
    }

    public string Locale {
        get {
            return this.GetLanguageKey(this.LocaleValue);
        }
    }

    public string LocaleValue {
        get {
            // Falls back to the system-language choice when nothing is saved; the fallback is not
            // written back to PlayerPrefs.
            return PlayerPrefs.GetString("CurrentLanguage", this.GetDefaultLanguage());
        }
    }

    public void SelectLanguage(string language) {
        PlayerPrefs.SetString("CurrentLanguage", language);
        OnLocalChanged.SafeInvoke();
    }

    public static string GetText(int id) {
        return GetText(id.ToString());
    }

    public static string GetText(string id) {
        return Instance.getText(id);
    }

    /// <summary>
    /// Every value other than the Russian one maps to EN, so unknown saved values read English
    /// text.
    /// </summary>
    private string GetLanguageKey(string language) {
        switch(language) {
            case "MS_Settings_Languages_russian":
                return "RU";
            case "MS_Settings_Languages_english":
                return "EN";
            default:
                return "EN";
        }
    }

    private string GetDefaultLanguage() {
        // Russian, Ukrainian and Belarusian systems default to Russian, and all others default to
        // English.
        switch(Application.systemLanguage) {
            case SystemLanguage.Russian:
            case SystemLanguage.Ukrainian:
            case SystemLanguage.Belarusian:
                return "MS_Settings_Languages_russian";
            case SystemLanguage.English:
                return "MS_Settings_Languages_english";
            default:
                return "MS_Settings_Languages_english";
        }
    }

    public void LoadLocalization() {
        // A missing asset leaves this array empty instead of null.
        byte[] bytes = new byte[0];

        var textFile = Resources.Load<TextAsset>("localization");

        if(!textFile.IsNull()) {
            bytes = textFile.bytes;
            Resources.UnloadAsset(textFile);
        }

        using(var memoryStream = new MemoryStream(bytes)) {
            using(var csvFileReader = new CsvFileReader(memoryStream)) {
                // One CsvRow is reused for every read; containers store the cell strings, not the
                // row.
                var csvRow = new CsvRow();
                if(csvFileReader.ReadRow(csvRow)) {
                    CreateLocalesList(csvRow);
                }

                this.localizationDictionary = new Dictionary<string, LocalizationTextContainer>();
                while(csvFileReader.ReadRow(csvRow)) {
                    // For duplicate first-column keys, the first row is kept and later ones are
                    // only logged.
                    if(this.localizationDictionary.ContainsKey(csvRow[0])) {
                        Debug.LogError("LocalizationManager, Doublicate localization key: " + csvRow[0]);
                    } else {
                        this.localizationDictionary.Add(csvRow[0], new LocalizationTextContainer(csvRow, this.localesList));
                    }
                }
            }
        }
    }

    private void CreateLocalesList(CsvRow stringList) {
        this.localesList = new Dictionary<string, int>();
        // Column 0 holds the key, so locale indices start at 1. A header of key,EN,RU gives EN→1
        // and RU→2.
        for(int i = 1; i < stringList.Count; i++) {
            this.localesList.Add(stringList[i], i);
        }
    }

    protected string getText(string id) {
        // Null or empty ids return a marker string.
        if(id.IsNullOrEmpty())
            return "[null/empty]";

        if(this.localizationDictionary.IsNull()) {
            this.LoadLocalization();
        }

        if(this.localizationDictionary.ContainsKey(id)) {
            return this.localizationDictionary[id].textLocals[this.Locale];
        }

        // A numeric id that is not a key is read as a 1-based position in the dictionary's
        // enumeration order, so id 3 returns the third entry enumerated. GetText(int) reaches this
        // path after converting the number to a string.
        int number = 0;
        if(int.TryParse(id, out number)) {
            int position = 1;
            foreach(KeyValuePair<string, LocalizationTextContainer> keyValuePair in this.localizationDictionary) {
                if(position++ == number) {
                    return keyValuePair.Value.textLocals[this.Locale];
                }
            }
        }

        // Unknown ids come back with a prefix so the missing key shows in the UI.
        return "[not_find] " + id;
    }
}
