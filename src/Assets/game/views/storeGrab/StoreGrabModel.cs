/*
 * Grab-slot model holding the atoms its view renders and the grab and select actions. All values
 * are set once in the constructor and have private setters. OnGrabClick and OnSelectClick call the
 * actions through TryInvoke.
 */
using System;
using DraneTro.Async;
using UnityEngine;

namespace Assets.game.views.storeGrab
{
	public class StoreGrabModel : IStoreGrabModel
	{
		public IAtom<string> currencyAmount
		{
			get;
			private set;
		}


		public IAtom<string> currencyIcon
		{
			get;
			private set;
		}


		public IAtom<Sprite> itemIcon
		{
			get;
			private set;
		}


		public IAtom<string> title
		{
			get;
			private set;
		}


		public IAtom<SelectType> selectType
		{
			get;
			private set;
		}


		public Action onGrab
		{
			get;
			private set;
		}


		public Action onSelect
		{
			get;
			private set;
		}

		public StoreGrabModel(IAtom<string> currencyAmount, IAtom<string> currencyIcon, IAtom<Sprite> itemIcon,
							  IAtom<string> title, IAtom<SelectType> selectType,
							  Action onGrab = null, Action onSelect = null)
		{
			this.currencyAmount = currencyAmount;
			this.currencyIcon = currencyIcon;
			this.itemIcon = itemIcon;
			this.title = title;
			this.selectType = selectType;
			this.onGrab = onGrab;
			this.onSelect = onSelect;
		}

		public void OnGrabClick()
		{
			onGrab.TryInvoke();
		}

		public void OnSelectClick()
		{
			onSelect.TryInvoke();
		}
	}
}
