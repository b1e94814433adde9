/*
 * Store item model that holds the amount and price atoms for its view and forwards buy clicks to
 * the onBuy action.
 */
using System;
using DraneTro.Async;

namespace Assets.game.views.store
{
	public class StoreItemModel : IStoreItemModel
	{
		public IAtom<string> amount
		{
			get;
			set;
		}

		public IAtom<string> price
		{
			get;
			set;
		}

		public Action onBuy
		{
			get;
			set;
		}

		public void OnBuyClick()
		{
			onBuy.TryInvoke();
		}
	}
}
