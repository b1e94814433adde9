/*
 * Stores starting values for a local account in a ScriptableObject asset made from the
 * Game/Account Settings menu, so they are edited in the Unity inspector and not in code. The
 * Header attributes only group the fields in the inspector.
 */
using UnityEngine;

namespace Assets.game.logic.account.local
{
    [CreateAssetMenu(fileName = "Account", menuName = "Game/Account Settings")]
    public sealed class LocalAccountSettings : ScriptableObject
    {
        /// <summary>
        /// The fields are public so Unity serializes them into the asset. Renaming one drops the
        /// value already saved under the old name.
        /// </summary>
        [Header("Currency")]
        public int m_initialGold;
        public int m_iitialTickets;

        [Header("Spin Fee")]
        public int m_initialSpinGoldFeeIndex;
        public int m_initialSpinTicketFeeIndex;

        [Header("Knives")]
        public string m_initialActiveKnife;
        public string[] m_initialKnives;

        [Header("Characters")]
        public string m_initialActiveCharacter;
        public string[] m_initialCharacters; 
        
        [Header("Boxes")]
        public string m_initialActiveBox;
        public string[] m_initialBoxes;
       
        [Header("Levels")]
        public string[] m_initialLevels;
        public string[] m_initialChapters;
        public string[] m_initialRevealedChapters;

        [Header("Roulette")]
        public int[] m_rouletteGoldFee;
        public int[] m_rouletteTicketFee;

        [Header("Sets")]
        public string[] m_initialSets;
        public string[] m_initialRevealedSets;
    }
}
