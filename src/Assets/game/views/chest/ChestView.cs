/*
 * Shows a chest's collection items and a grab button. The items list gets its model on activation
 * and drops it on deactivation. Grab clicks go to the model's onGrab.
 */
using System;
using Assets.game.views.collection;
using UnityEngine;
using UnityEngine.UI;


namespace Assets.game.views.chest
{
	public class ChestView : UIAnimatedView<IChestModel>
	{
		public CollectionHorizontalItemsView m_items;

		public Button m_grabButton;

		/// <summary>
		/// Reads the grab button transform's world position afresh on each access.
		/// </summary>
		public Vector3 grabPoint
		{
			get
			{
				return m_grabButton.transform.position;
			}
		}

		protected override void Awake()
		{
			base.Awake();

			m_grabButton.onClick.AddListener(() => model.onGrab.TryInvoke());
		}

		protected override void Activate()
		{
			base.Activate();

			m_items.SetModel(model.items);
		}

		protected override void Deactivate()
		{
			base.Deactivate();

			// Resetting here leaves the items list without a model while the chest is inactive.
			m_items.ResetModel();
		}
	}

	public class ChestModel : IChestModel
	{
		public ChestModel(ICollectionItems items, Action onGrab)
		{
			this.items = items;
			this.onGrab = onGrab;
		}

		public ICollectionItems items
		{
			get;
			private set;
		}

		public Action onGrab
		{
			get;
			private set;
		}
	}
}
