using System;
using UnityEngine;

namespace DraneTro.Localization
{
    /// <summary>
    /// A localization key kept in an asset (e.g. a quest's text); Localize() reads it in the current locale.
    /// </summary>
    [Serializable]
    public class LocalizationEntry
    {
        [SerializeField]
        private string m_key;

        public string key { get { return m_key; } }

        public string Localize()
        {
            return Localization.Localize(m_key);
        }
    }
}
