/*
 * Maps game-facing product aliases to store product IDs and back, using two parallel serialized
 * arrays edited as an asset.
 */
using System;
using UnityEngine;

namespace DraneTro.Purchasing.Unity
{
	[CreateAssetMenu(fileName = "UnityStoreProducts", menuName = "DraneTro/Purchasing/Unity/Products Settings")]
    public class UnityStoreProductsSettings : ScriptableObject
    {
	    #region Fields

        [SerializeField]
        private string[] m_productAliases = new string[0];
        [SerializeField]
        private string[] m_productIds = new string[0];

        #endregion

        #region Calls

        public string[] productAliases { get { return m_productAliases; } }

        /// <summary>
        /// The alias and ID at the same index form a pair, so both arrays must keep equal length
        /// and order. With aliases {a, b} and IDs {x, y}, alias b gives index 1 and returns y.
        /// Lookup is linear, the first match wins, and an unknown value throws ArgumentException.
        /// </summary>
        public string GetIdByAlias(string alias)
        {            
            var index = Array.IndexOf(m_productAliases, alias);
            if (index == -1)
                throw new ArgumentException("Alias " + alias + " not found.");

            return m_productIds[index];
        }

        public string[] productIds { get { return m_productIds; } }

        /// <summary>
        /// Mirrors GetIdByAlias: it searches the IDs and returns the alias at the same index.
        /// </summary>
        public string GetAliasById(string id)
        {
            var index = Array.IndexOf(m_productIds, id);
            if (index == -1)
                throw new ArgumentException("Id " + id + " not found.");

            return m_productAliases[index];
        }

        #endregion
    }
}
