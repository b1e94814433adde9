using DraneTro.Async;
using UnityEngine;

namespace Assets.game.views.storeGrab
{
    public interface IStoreGrabModel
    {
        IAtom<string> title { get; }
        /// <summary>
        /// Non-null for item rewards; null makes the card a currency card.
        /// </summary>
        IAtom<Sprite> itemIcon { get; }
        IAtom<string> currencyAmount { get; }
        /// <summary>
        /// Image key of the currency icon (the currency type).
        /// </summary>
        IAtom<string> currencyIcon { get; }
        IAtom<SelectType> selectType { get; }

        void OnGrabClick();
        void OnSelectClick();
    }
}
