/*
 * Collection screen with three tabs: knives, characters and boxes. Each header button selects a
 * page, and only the selected page's list holds a model. Activation always opens the knives page,
 * and deactivation clears all three lists.
 */
using Assets.game.views.common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.collection
{
	public class CollectionView : UIView<ICollection>
	{
		[Header("Header")]
		public Button m_knivesButton;
		public Button m_charactersButton;
		public Button m_boxesButton;

		[Header("Sub views")]
		public CollectionHorizontalItemsView m_knivesView;
		public CollectionHorizontalItemsView m_charactersView;
		public CollectionHorizontalItemsView m_boxesView;

		protected override void Awake()
		{
			base.Awake();
			
			m_knivesButton.onClick.AddListener(() => SetPage(0));
			m_charactersButton.onClick.AddListener(() => SetPage(1));
			m_boxesButton.onClick.AddListener(() => SetPage(2));
		}

		protected override void Activate()
		{
			base.Activate();

			SetPage(0);
		}

		protected override void Deactivate()
		{
			base.Deactivate();

			m_knivesView.ResetModel();
			m_charactersView.ResetModel();
			m_boxesView.ResetModel();
		}

		/// <summary>
		/// Disables the current tab's button so it can't be reselected; for example, SetPage(1)
		/// leaves knives and boxes clickable. Any index other than 0 or 1 falls into the boxes
		/// branch. All three list changes happen inside ViewContext.FirstRenderScope, which is
		/// disposed only after every list has been set or reset.
		/// </summary>
		private void SetPage(int index)
		{
			m_knivesButton.interactable = index != 0;
			m_charactersButton.interactable = index != 1;
			m_boxesButton.interactable = index != 2;

			using (ViewContext.FirstRenderScope())
			{
				if (index == 0)
				{
					m_knivesView.SetModel(model.knives);
					m_charactersView.ResetModel();
					m_boxesView.ResetModel();
				}
				else if (index == 1)
				{
					m_knivesView.ResetModel();
					m_charactersView.SetModel(model.characters);
					m_boxesView.ResetModel();
				}
				else
				{
					m_knivesView.ResetModel();
					m_charactersView.ResetModel();
					m_boxesView.SetModel(model.boxes);
				}
			}
		}
	}

	/// <summary>
	/// Holds the three item sets, one for each tab, fixed at construction.
	/// </summary>
	public class Collection : ICollection
	{
		public Collection(ICollectionItems knives, ICollectionItems characters, ICollectionItems boxes)
		{
			this.knives = knives;
			this.characters = characters;
			this.boxes = boxes;
		}

		public ICollectionItems knives
		{
			get;
			private set;
		}

		public ICollectionItems characters
		{
			get;
			private set;
		}

		public ICollectionItems boxes
		{
			get;
			private set;
		}
	}
}
