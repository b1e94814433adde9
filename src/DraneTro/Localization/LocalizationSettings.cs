using System;
using UnityEngine;

namespace DraneTro.Localization
{
    /// <summary>
    /// Text tables per locale. Asset JSON:
    /// {"m_defaultLocale": "en", "m_locales": [{"name": "en", "entries": [{"key": "K", "value": "Text {num}"}]}]}
    /// </summary>
    public class LocalizationSettings : ScriptableObject
    {
        #region Types

        [Serializable]
        public class Entry
        {
            public string key;
            public string value;
        }

        [Serializable]
        public class Locale
        {
            public string name;
            public Entry[] entries = new Entry[0];
        }

        #endregion

        #region Fields

        [SerializeField]
        private string m_defaultLocale = "en";

        [SerializeField]
        private Locale[] m_locales = new Locale[0];

        #endregion

        #region Calls

        public string defaultLocale { get { return m_defaultLocale; } }

        public Locale[] locales { get { return m_locales; } }

        #endregion
    }
}
