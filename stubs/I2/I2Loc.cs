// Stand-in for I2 Localization (I2.Loc): LocalizationManager reading the language source Resources/I2Languages, Localize, TermsPopup.
using System;
using System.Collections.Generic;
using System.Text.Json;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    // Language source format (Resources/I2Languages.json, read as a TextAsset):
    // {"languages":["English","Chinese (Simplified)"],"terms":{"term":["English text","Chinese text"], ...}}
    // The n-th string of a term is its text in the n-th language; a missing or empty one falls back to the first
    // language that has a text (I2's "fallback" on missing translations).
    public static class LocalizationManager
    {
        static List<string> languages;
        static Dictionary<string, string[]> terms;
        static string currentLanguage;
        internal static readonly List<Localize> active = new List<Localize>();

        static bool warned;
        static int world = -1;

        // Read once per engine world (a new world starts again from the source's first language); while the resource
        // is missing it is looked for again at every call.
        static void Load()
        {
            int w = PackageWorld.Generation;
            if (w != world)
            {
                world = w;
                languages = null;
                currentLanguage = null;
                active.Clear();
            }
            if (languages != null && languages.Count > 0) return;
            languages = new List<string>();
            terms = new Dictionary<string, string[]>();
            TextAsset source = Resources.Load<TextAsset>("I2Languages");
            if (source == null || string.IsNullOrEmpty(source.text))
            {
                if (!warned) Debug.LogWarning("I2 Localization: no language source at Resources/I2Languages");
                warned = true;
                return;
            }
            using (JsonDocument doc = JsonDocument.Parse(source.text))
            {
                JsonElement root = doc.RootElement;
                if (root.TryGetProperty("languages", out JsonElement langs))
                    foreach (JsonElement l in langs.EnumerateArray()) languages.Add(l.GetString());
                if (root.TryGetProperty("terms", out JsonElement termsElement))
                    foreach (JsonProperty term in termsElement.EnumerateObject())
                    {
                        var texts = new string[languages.Count];
                        int i = 0;
                        foreach (JsonElement t in term.Value.EnumerateArray())
                        {
                            if (i < texts.Length) texts[i] = t.ValueKind == JsonValueKind.String ? t.GetString() : null;
                            i++;
                        }
                        terms[term.Name] = texts;
                    }
            }
        }

        // Before a language is set, the first language of the source is the current one.
        public static string CurrentLanguage
        {
            get
            {
                Load();
                if (currentLanguage == null && languages.Count > 0) currentLanguage = languages[0];
                return currentLanguage ?? string.Empty;
            }
            set
            {
                string supported = GetSupportedLanguage(value);
                if (string.IsNullOrEmpty(supported) || supported == currentLanguage) return;
                currentLanguage = supported;
                LocalizeAll();
            }
        }

        public static bool HasLanguage(string Language, bool AllowDiscartingRegion = true, bool Initialize = true, bool SkipDisabled = true)
        {
            Load();
            if (Language == null) return false;
            if (languages.Contains(Language)) return true;
            return AllowDiscartingRegion && languages.Exists(l => BaseName(l) == BaseName(Language));
        }

        public static List<string> GetAllLanguages(bool SkipDisabled = true)
        {
            Load();
            return new List<string>(languages);
        }

        // The term's text in the current language (or overrideLanguage); null when the source has no such term.
        public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true,
            bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            Load();
            if (string.IsNullOrEmpty(Term) || !terms.TryGetValue(Term, out string[] texts)) return null;
            int index = languages.IndexOf(GetSupportedLanguage(overrideLanguage) ?? CurrentLanguage);
            if (index >= 0 && !string.IsNullOrEmpty(texts[index])) return texts[index];
            foreach (string t in texts)
                if (!string.IsNullOrEmpty(t)) return t;
            return null;
        }

        static string GetSupportedLanguage(string language)
        {
            Load();
            if (language == null) return null;
            if (languages.Contains(language)) return language;
            return languages.Find(l => BaseName(l) == BaseName(language));
        }

        static string BaseName(string language)
        {
            int i = language.IndexOf('(');
            return (i < 0 ? language : language.Substring(0, i)).Trim();
        }

        static void LocalizeAll()
        {
            active.RemoveAll(l => l == null);
            foreach (Localize l in active.ToArray()) l.OnLocalize();
        }
    }

    // Writes its term's translation into the Text, TextMeshProUGUI or TextMesh on the same object, when enabled,
    // when the term changes and when the language changes.
    public class Localize : MonoBehaviour
    {
        public string mTerm = string.Empty;

        public string Term
        {
            get { return mTerm; }
            set { SetTerm(value); }
        }

        public void SetTerm(string primary)
        {
            mTerm = primary ?? string.Empty;
            OnLocalize();
        }

        void OnEnable()
        {
            if (!LocalizationManager.active.Contains(this)) LocalizationManager.active.Add(this);
            OnLocalize();
        }

        void OnDisable()
        {
            LocalizationManager.active.Remove(this);
        }

        // An empty term takes the target's current text as the term, as I2 does.
        internal void OnLocalize()
        {
            Text text = GetComponent<Text>();
            TMP_Text tmp = GetComponent<TMP_Text>();
            TextMesh mesh = GetComponent<TextMesh>();
            string term = mTerm;
            if (string.IsNullOrEmpty(term))
                term = text != null ? text.text : tmp != null ? tmp.text : mesh != null ? mesh.text : null;
            string translation = LocalizationManager.GetTranslation(term);
            if (translation == null) return;
            if (text != null) text.text = translation;
            if (tmp != null) tmp.text = translation;
            if (mesh != null) mesh.text = translation;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TermsPopup : PropertyAttribute
    {
        public TermsPopup(string filter = "")
        {
        }
    }
}
