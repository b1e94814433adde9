/*
 * Keeps static text tables shared by all callers. Initialize builds one key-to-text table per
 * locale and selects the current one. SetLocale switches tables and saves the choice. Localize
 * reads only the current table, so before Initialize every key comes back as itself.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using DraneTro.Logging;
using UnityEngine;

namespace DraneTro.Localization
{
    /// <summary>
    /// Texts by key in the current locale. Localize(key, "name", value, ...) fills the "{name}" placeholders;
    /// a key the locale lacks comes back as the key itself. The chosen locale is kept in PlayerPrefs.
    /// </summary>
    public static class Localization
    {
        private static readonly ILog m_log = LogManager.GetLogger(typeof(Localization));

        private const string LOCALE_PREF = "Localization.locale";

        #region Fields

        /// <summary>
        /// Tables are keyed by locale name, and a later locale with the same name replaces an
        /// earlier one.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, string>> m_tables =
            new Dictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// The current table starts empty, so Localize works before Initialize and returns keys
        /// unchanged.
        /// </summary>
        private static Dictionary<string, string> m_current = new Dictionary<string, string>();
        private static string m_currentLocale;

        #endregion

        #region Calls

        public static string currentLocale
        {
            get { return m_currentLocale; }
        }

        public static void Initialize(LocalizationSettings settings)
        {
            if (settings == null)
                throw new ArgumentNullException("settings");

            // Clearing first means calling Initialize again drops locales that the new settings no
            // longer list.
            m_tables.Clear();
            foreach (var locale in settings.locales)
            {
                var table = new Dictionary<string, string>();
                if (locale.entries != null)
                {
                    foreach (var entry in locale.entries)
                    {
                        // Entries with a null or empty key are skipped.
                        if (string.IsNullOrEmpty(entry.key))
                            continue;
                        if (table.ContainsKey(entry.key))
                            m_log.WarnFormat("Duplicate key {0} in locale {1}", entry.key, locale.name);
                        // For a duplicate key the last entry wins, and a null value is stored as
                        // an empty string.
                        table[entry.key] = entry.value ?? string.Empty;
                    }
                }
                m_tables[locale.name] = table;
            }

            // The saved choice wins, then the default, then the first locale listed.
            var saved = PlayerPrefs.GetString(LOCALE_PREF, null);
            // With no locales listed, chosen stays null; Select then uses an empty table and
            // currentLocale is null.
            string chosen = null;
            if (!string.IsNullOrEmpty(saved) && m_tables.ContainsKey(saved))
                chosen = saved;
            else if (settings.defaultLocale != null && m_tables.ContainsKey(settings.defaultLocale))
                chosen = settings.defaultLocale;
            else if (settings.locales.Length > 0)
                chosen = settings.locales[0].name;

            // The choice is not saved here; only SetLocale writes PlayerPrefs.
            Select(chosen);
            m_log.DebugFormat("Initialized: {0} locales, current {1}", m_tables.Count, m_currentLocale);
        }

        public static void SetLocale(string locale)
        {
            // An unknown locale throws and leaves the current table as it was.
            if (locale == null || !m_tables.ContainsKey(locale))
                throw new ArgumentException("Unknown locale: " + locale, "locale");

            Select(locale);
            // Saved so the next Initialize picks this locale before the default.
            PlayerPrefs.SetString(LOCALE_PREF, locale);
            m_log.DebugFormat("Locale set: {0}", locale);
        }

        public static string Localize(string key, params object[] args)
        {
            if (key == null)
                return null;

            string text;
            // Arguments are ignored for a missing key, so Localize("Missing", "n", 1) gives
            // "Missing".
            if (!m_current.TryGetValue(key, out text))
                return key;

            if (args == null || args.Length == 0)
                return text;

            // An odd count throws only after the key has been found in the table.
            if (args.Length % 2 != 0)
                throw new ArgumentException("Arguments must be name/value pairs.", "args");

            var builder = new StringBuilder(text);
            // Pairs are replaced in order. For example, "Score {num}" with ("num", 5) gives "Score
            // 5", and a placeholder with no pair stays as written. Values use the invariant
            // culture, so 1.5 becomes "1.5".
            for (var i = 0; i < args.Length; i += 2)
            {
                var name = Convert.ToString(args[i], CultureInfo.InvariantCulture);
                var value = Convert.ToString(args[i + 1], CultureInfo.InvariantCulture);
                builder.Replace("{" + name + "}", value);
            }
            return builder.ToString();
        }

        #endregion

        /// <summary>
        /// A null or unknown locale selects an empty table while currentLocale still reports the
        /// name, so every key then comes back as itself.
        /// </summary>
        private static void Select(string locale)
        {
            Dictionary<string, string> table;
            if (locale != null && m_tables.TryGetValue(locale, out table))
            {
                m_current = table;
                m_currentLocale = locale;
            }
            else
            {
                m_current = new Dictionary<string, string>();
                m_currentLocale = locale;
            }
        }
    }
}
