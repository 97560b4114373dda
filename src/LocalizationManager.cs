/*
 * Holds the active language and turns text symbols into display strings. Lookup tries player
 * overrides first, then the bundled file for the locale, then the English defaults, and Parse
 * fills placeholders such as [shipName] on the way out. Loading a locale reloads both tables,
 * notifies every registered LocalizationSource, refits registered TranslationDisplayElement fonts
 * and saves the code to PlayerPrefs so Init restores it later. Left Alt plus right-click on
 * hovered text opens a suggestion dialogue. Submissions are posted to a server and kept locally as
 * overrides, and server translations fill only symbols the player has not overridden.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using System.IO;
using System;
using Newtonsoft.Json;
using System.Text.RegularExpressions;


public class LocalizationManager : Manager<LocalizationManager>
{
    /// <summary>
    /// Static and set only at the end of Init, so Init's body runs once while it stays set.
    /// GetLocalizedText checks it to initialize lazily when called before Awake.
    /// </summary>
    [System.NonSerialized]
    static bool initialized = false;

    public List<Locale> locales;
    public List<LocalizationSource> localizationSources;

    // This must start with Application.dataPath
    public string localizationDir;
    public LocalizationSuggestDialogue suggestDialogue;

    public string suggestionUrl;
    public string translationsUrl;

    public DialogueLocalizationSource dialogueLocalization;
    public DialogueLocalizationSource anomalyLocalization;
    public MissionLocalizationSource missionLocalization;
    public KeyValueLocalizationSource difficultyLocalization;

    /// <summary>
    /// Localization sources that have registered themselves at runtime.
    /// </summary>
    public List<LocalizationSource> activeSources;

    /// <summary>
    /// English text by symbol from StreamingAssets/Localization/en-us.json. LoadDefaults fills it
    /// lazily, and it stays null when that file is missing or its read throws.
    /// </summary>
    [System.NonSerialized]
    private Dictionary<string, string> defaultTexts;

    /// <summary>
    /// Hashes for the original English values to verify that submissions sent to the server are up to date.
    /// </summary>
    [System.NonSerialized]
    private Dictionary<string, string> originalHashes;

    /// <summary>
    /// Text for the current locale from its bundled file. It is replaced only when a locale file is
    /// found, so a locale without a file keeps the previous entries.
    /// </summary>
    [System.NonSerialized]
    private Dictionary<string, string> translation;

    /// <summary>
    /// The highest-priority text: the player's own submissions read from persistentDataPath, plus
    /// server symbols the player hadn't overridden. It is reset to empty at the start of every
    /// locale load.
    /// </summary>
    [System.NonSerialized]
    private Dictionary<string, string> playerOverrides;

    [System.NonSerialized]
    public Locale currentLocale;

    /// <summary>
    /// Filled by RegisterTranslationDisplay; each element's font is switched on every successful
    /// locale load.
    /// </summary>
    [System.NonSerialized]
    private List<TranslationDisplayElement> translationDisplayElements = new List<TranslationDisplayElement>();

    /// <summary>
    /// Symbol under the mouse, set and cleared by TranslationDisplayElement pointer events; Update
    /// reads it to choose what the suggestion dialogue edits.
    /// </summary>
    private string suggestionTarget;

    /// <summary>
    /// Called from LocalizationSource.Start. The list is created on first use, and nothing checks
    /// for repeats, so a source registered twice is notified twice.
    /// </summary>
    public static void RegisterLocalizationSource(LocalizationSource source)
    {
        if (Instance.activeSources == null)
        {
            Instance.activeSources = new List<LocalizationSource>();
        }
        Instance.activeSources.Add(source);
    }

    public static void RegisterTranslationDisplay(TranslationDisplayElement element)
    {
        Instance.translationDisplayElements.Add(element);
    }

    public static void SetSuggestionTarget(string symbol)
    {
        LocalizationManager.Instance.suggestionTarget = symbol;
    }

    /// <summary>
    /// The request runs as a coroutine while the override takes effect at once. The whole override
    /// table, including server-fetched entries, is rewritten to
    /// persistentDataPath/&lt;code&gt;.json, the file LoadTranslations reads back for that locale.
    /// </summary>
    public static void SubmitTranslation(string languageCode, string symbol, string translation)
    {
        Instance.StartCoroutine(LocalizationManager.Instance.PostSubmission(languageCode, symbol, translation));
        
        if (Instance.playerOverrides == null)
        {
            Instance.playerOverrides = new Dictionary<string, string>();
        }

        Instance.playerOverrides[symbol] = translation;

        string overridesPath = Application.persistentDataPath + "/" + languageCode + ".json";
        string contents = JsonConvert.SerializeObject(Instance.playerOverrides, Formatting.Indented,
            new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.All
            });
        System.IO.File.WriteAllText(overridesPath, contents);
    }

    /// <summary>
    /// True when no locale has been chosen yet or the code is exactly "en-us"; a differently cased
    /// code counts as non-default.
    /// </summary>
    public static bool IsDefaultLocale
    {
        get
        {
            if (Instance.currentLocale == null)
            {
                return true;
            }

            if (Instance.currentLocale.code == "en-us")
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Without a saved choice, the first configured locale becomes current on first use. It doesn't
    /// go through LoadTranslations, so no locale file is loaded for it here.
    /// </summary>
    public static Locale GetLocale()
    {
        if (Instance.currentLocale == null)
        {
            if (Instance.locales.Count == 0)
            {
                Debug.LogError("No locales set");
                return null;
            }
            Instance.currentLocale = Instance.locales[0];
        }
        return Instance.currentLocale;
    }

    /// <summary>
    /// Returns 0 both for the first locale and when the current one is null or not in the list.
    /// </summary>
    public static int GetLocaleIndex()
    {
        for (int i=0; i < Instance.locales.Count; i++)
        {
            if (Instance.locales[i] == Instance.currentLocale)
            {
                return i;
            }
        }

        return 0;
    }

    public static void SetLocale(string code)
    {
        Locale locale = null;

        // Fall back to English when no code is given.
        if (code == null)
        {
            code = "en-us";
        }

        // There is no break, so when codes repeat the last matching locale wins.
        foreach (Locale l in Instance.locales)
        {
            if (l.code == code)
            {
                locale = l;
            }
        }

        // Set before loading so sources notified during LoadTranslations look up text for the new
        // locale.
        Instance.currentLocale = locale;
        Instance.LoadTranslations(locale);

        Debug.Log("Locale is now " + locale.code);
    }

    /// <summary>
    /// Needs currentLocale to be set. English skips the request because the defaults already are
    /// English.
    /// </summary>
    public static void RequestServerUpdates()
    {
        // We can skip fetching English because that *is* the default locale.
        if (Instance.currentLocale.code != "en-us")
        {
            Debug.Log("Requesting localization from server for " + Instance.currentLocale.code);
            Instance.StartCoroutine(Instance.GetServerTranslations(Instance.currentLocale.code));
        }
    }

    /// <summary>
    /// Loads the English table lazily and returns "UNRECOGNIZED SYMBOL" for a symbol missing from
    /// it, or when the table couldn't load.
    /// </summary>
    public static string GetDefaultText(string symbol)
    {
        Instance.LoadDefaults();
        string ret;
        if (Instance.defaultTexts == null || !Instance.defaultTexts.TryGetValue(symbol, out ret))
        {
            ret = "UNRECOGNIZED SYMBOL";
        }
        return ret;
    }

    /// <summary>
    /// With an override and a translation for the same symbol, the override is returned. With
    /// useDefault false, a symbol absent from both gives null instead of English. The warning fires
    /// whenever the loaded translation lacks the symbol, even if an override or default then
    /// supplies it.
    /// </summary>
    public static string GetLocalizedText(string symbol, bool useDefault=true)
    {
        if (!initialized)
        {
            Instance.Init();
        }

        if (Instance.translation != null 
            && !Instance.translation.ContainsKey(symbol))
        {
            Debug.LogWarning("Translation does not contain " + symbol);
        }

        if (Instance.playerOverrides != null && Instance.playerOverrides.ContainsKey(symbol))
        {
            return Parse(Instance.playerOverrides[symbol]);
        }

        if (Instance.translation != null && Instance.translation.ContainsKey(symbol))
        {
            return Parse(Instance.translation[symbol]);
        }

        if (useDefault && Instance.defaultTexts != null && Instance.defaultTexts.ContainsKey(symbol))
        {
            return Parse(Instance.defaultTexts[symbol]);
        }

        return null;
    }

    /// <summary>
    /// Replaces embedded symbols like "[shipName]" with the corresponding values.
    /// </summary>
    /// <param name="text">Text to parse.</param>
    /// <returns>Parsed text.</returns>
    public static string Parse(string text)
    {
        // Ship and player names are substituted only while a Player exists; otherwise those
        // placeholders stay in the text.
        if (Player.Exists)
        {
            text = text.Replace("[shipName]", Player.Instance.shipName);
            text = text.Replace("[playerName]", Player.Instance.playerName);
        }
        text = text.Replace("[controls.interact]", InputMapper.ActionKeyDescription(InputAction.INTERACT));
        return text;
    }

    public static string SanitizeSymbol(string symbol)
    {
        symbol = symbol.ToUpper().Replace(' ', '_');
        // For "Hello World!", uppercasing and spaces-to-underscores give "HELLO_WORLD!", and this
        // pattern strips everything but letters, digits, plus, space and underscore, leaving
        // "HELLO_WORLD".
        Regex rgx = new Regex("[^a-zA-Z0-9+ _]");
        symbol = rgx.Replace(symbol, string.Empty);
        return symbol;
    }

    /// <summary>
    /// The file is read only while defaultTexts is null. A missing file or a throwing read leaves
    /// it null, so the next call tries again. Hashes for PostSubmission are filled from the same
    /// entries.
    /// </summary>
    private void LoadDefaults()
    {
        if (defaultTexts == null)
        {
            string englishJsonPath = Application.dataPath + "/StreamingAssets/Localization/en-us.json";
            try
            {
                if (File.Exists(englishJsonPath))
                {
                    string json = File.ReadAllText(englishJsonPath);
                    var entries = JsonConvert.DeserializeObject<List<LocalizationEntry>>(json,
                        new JsonSerializerSettings
                        {
                            TypeNameHandling = TypeNameHandling.None
                        });

                    if (entries == null)
                    {
                        Debug.LogError("Failed to load entries from " + englishJsonPath);
                    }

                    Instance.defaultTexts = new Dictionary<string, string>();
                    Instance.originalHashes = new Dictionary<string, string>();
                    foreach (var e in entries)
                    {
                        Instance.defaultTexts[e.symbol] = e.text;
                        Instance.originalHashes[e.symbol] = e.originalHash;
                    }
                }
            }
            catch (Exception err)
            {
                Debug.LogWarning("Exception reading translation: " + err);
            }
        }
    }

    /// <summary>
    /// Loads the English defaults and restores the saved language. Without a "lang" preference, no
    /// locale file is loaded, and GetLocale later falls back to the first configured locale.
    /// </summary>
    public override void Init()
    {
        if (initialized)
        {
            return;
        }

        base.Init();

        LoadDefaults();

        // Only set the locale if it has been saved to the user's preferences.
        if (PlayerPrefs.HasKey("lang"))
        {
            string langPref = PlayerPrefs.GetString("lang");
            SetLocale(langPref);
        }

        initialized = true;
    }

    private void Awake()
    {
        // Only the object Instance returns runs Init here.
        if (this == Instance)
        {
            Init();
        }
    }

    /// <summary>
    /// Left Alt plus right-click opens the suggestion dialogue for the hovered symbol. English, an
    /// empty code or no locale get an alert instead, and nothing opens while no symbol is hovered.
    /// </summary>
    void Update()
    {
        if (Input.GetMouseButtonDown(1) && Input.GetKey(KeyCode.LeftAlt))
        {
            if (GetLocale() == null || GetLocale().code == string.Empty || GetLocale().code == "en-us")
            {
                MetaUIManager.Alert("Please use F8 to submit text corrections for the original English text.");
                return;
            }

            if (LocalizationManager.Instance.suggestionTarget != null)
            {
                LocalizationManager.Instance.suggestDialogue.Show();
                LocalizationManager.Instance.suggestDialogue.Symbol = LocalizationManager.Instance.suggestionTarget;
            }
        }
    }

    /// <summary>
    /// Overrides are cleared first so one language's overrides don't carry into another. The rest,
    /// including overrides, notifications and saving "lang", happens only when the bundled file
    /// exists, so a code without a file isn't remembered.
    /// </summary>
    private void LoadTranslations(Locale locale)
    {
        string filename = Application.dataPath + "/StreamingAssets/Localization/" + locale.code + ".json";
        string overridesFilename = Application.persistentDataPath + "/" + locale.code + ".json";
        Instance.playerOverrides = new Dictionary<string, string>();
        try
        {
            if (File.Exists(filename))
            {
                string json = File.ReadAllText(filename);
                var entries = JsonConvert.DeserializeObject<List<LocalizationEntry>>(json, 
                    new JsonSerializerSettings
                    {
                        TypeNameHandling = TypeNameHandling.None
                    });

                if (entries == null)
                {
                    Debug.LogError("Failed to load entries from " + filename);
                }

                Instance.translation = new Dictionary<string, string>();
                foreach (var e in entries)
                {
                    Instance.translation[e.symbol] = e.text;
                }
                Debug.Log("Loaded translation: " + Instance.translation.Count + " entries");

                // Then load player overrides, if they exist.
                if (File.Exists(overridesFilename))
                {
                    Debug.Log("Reading player localization overrides from " + overridesFilename);
                    json = File.ReadAllText(overridesFilename);
                    Instance.playerOverrides = JsonConvert.DeserializeObject<Dictionary<string, string>>(json, 
                        new JsonSerializerSettings
                        {
                            TypeNameHandling = TypeNameHandling.None
                        });
                }

                // Sources are notified only after both tables are in place, so their lookups see
                // the new text.
                UpdateLocalization();

                // Update all displayed text immediately when the locale is changed.
                foreach (var element in Instance.translationDisplayElements)
                {
                    element.SetLocale(locale);
                }

                PlayerPrefs.SetString("lang", locale.code);
            }
            else
            {
                Debug.LogWarning("Unable to find translation file: " + filename);
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning("Exception reading translation: " + e);
        }
    }

    /// <summary>
    /// Asks each registered source that still exists to re-read its text for currentLocale;
    /// destroyed sources compare null and are skipped. The remainder only logs one fixed symbol's
    /// override.
    /// </summary>
    private void UpdateLocalization()
    {
        // Notify LocalizationSource objects that Locale changed.
        foreach (LocalizationSource source in Instance.activeSources)
        {
            if (source != null)
            {
                source.LocaleChanged(Instance.currentLocale);
            }
        }

        if (Instance.playerOverrides == null)
        {
            return;
        }

        string debugSymbol = "CONVERSATIONS.ALPHA_DELIVERY.FINALLY_GOT_1_DIALOGUE";
        if (Instance.playerOverrides != null && Instance.playerOverrides.ContainsKey(debugSymbol))
        {
            Debug.Log(Parse(Instance.playerOverrides[debugSymbol]));
        }
    }

    IEnumerator PostSubmission(string language, string symbol, string text)
    {
        var form = new WWWForm();
        // A symbol with no known original hash is sent with an empty one.
        string hash = null;
        Instance.originalHashes.TryGetValue(symbol, out hash);
        if (hash == null)
        {
            hash = string.Empty;
        }
        form.AddField("lang", language);
        form.AddField("symbol", symbol);
        form.AddField("text", text);
        form.AddField("hash", hash);
        form.AddField("uid", GameAnalytics.Instance.userId);

        using UnityWebRequest www = UnityWebRequest.Post(suggestionUrl, form);

        yield return www.SendWebRequest();

        string error = null;
        if (www.isNetworkError || www.isHttpError)
        {
            error = "There was an error processing your submission: " + www.error;
        }
        else
        {
            // Success needs the body to be exactly "1". Any other body, like a network or HTTP
            // error, is shown to the player in an alert.
            if (www.downloadHandler.text != "1")
            {
                error = "Unexpected response from server: " + www.downloadHandler.text;
            }
        }

        if (error != null)
        {
            MetaUIManager.Alert(error);
        }
    }

    /// <summary>
    /// Server entries are added only for symbols missing from playerOverrides, so the player's
    /// submissions win. Sources are re-notified only when something was added.
    /// </summary>
    IEnumerator GetServerTranslations(string language)
    {
        var form = new WWWForm();
        form.AddField("lang", language);
        form.AddField("uid", GameAnalytics.Instance.userId);

        using UnityWebRequest www = UnityWebRequest.Post(Instance.translationsUrl, form);

        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.LogWarning("There was an error retrieving translations from the server: " + www.error);
        }
        else
        {
            try
            {
                // A body under four characters is taken to carry no translations, and the
                // coroutine ends without changes.
                if (www.downloadHandler.text.Length < 4)
                {
                    Debug.Log("Server response too short.");
                    yield break;
                }
                var entries = JsonConvert.DeserializeObject<Dictionary<string, string>>(www.downloadHandler.text);
                Debug.Log("Received " + entries.Count + " translation symbols for " + language);

                bool foundMissingTranslation = false;
                foreach (var entry in entries)
                {
                    if (Instance.playerOverrides.ContainsKey(entry.Key))
                    {
                        // Handled above in LoadTranslations.
                        Debug.Log("Player already has entry for " + entry.Key);
                    }
                    else
                    {
                        Instance.playerOverrides[entry.Key] = entry.Value;
                        foundMissingTranslation = true;
                    }
                }

                if (foundMissingTranslation)
                {
                    UpdateLocalization();
                }
            }
            
            catch (Exception e)
            {
                Debug.LogWarning("Failed to parse server translation: " + e);
            }
        }
    }

}
