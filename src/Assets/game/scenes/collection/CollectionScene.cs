/*
 * Shows the collection screen with three lists: knives, characters and boxes. Each list shows
 * owned items first, in the reverse of the account's order, then the items marked
 * visibleInCollection that the account does not own. Item models come from the base class and use
 * onChoice as their tap callback. onChoice also runs after every purchase attempt completes. The
 * header shows gold, ticket, settings and the footer, but no back button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.game.logic.account;
using Assets.game.logic.itemRepo;
using Assets.game.model.item;
using Assets.game.views.collection;
using UnityEngine;
using DraneTro.Async;
using DraneTro.Unity;
using Locator = DraneTro.Unity.Locator;

namespace Assets.game.scenes.collection
{
	class CollectionScene : BaseItemCollectionScene<CollectionView, ICollection>
	{
		private readonly ItemRepo m_itemRepo = Locator.Resolve<ItemRepo>();
		private readonly IAccount m_account = Locator.Resolve<IAccount>();

		private Atom<IEnumerable<ItemDef>> m_revealedKnives;
		private Atom<IEnumerable<ItemDef>> m_hiddenKnives;
		private Atom<IEnumerable<ItemDef>> m_revealedCharacters;
		private Atom<IEnumerable<ItemDef>> m_hiddenCharacters;
		private Atom<IEnumerable<ItemDef>> m_revealedBoxes;
		private Atom<IEnumerable<ItemDef>> m_hiddenBoxes;
		
		private Action onChoice;

		public CollectionScene(Action onChoice, Transform parent = null)
		{
			this.onChoice = onChoice;			

			// Reversing the account list puts its last entry first, and each key is turned into
			// its ItemDef through the repo.
			this.m_revealedKnives = Atom.Func(() => ((IEnumerable<string>)this.m_account.knives.value).Reverse().Select(o => m_itemRepo.GetKnife(o)), null);
			// The visibleInCollection filter applies only to unowned items, so owned items are
			// listed even when they are not marked visible.
			this.m_hiddenKnives = Atom.Func(() => m_itemRepo.GetKnives().Where(o => o.visibleInCollection).Where(o => !m_account.HasKnife(o.key)), null);

			this.m_revealedCharacters = Atom.Func(() => ((IEnumerable<string>)this.m_account.characters.value).Reverse().Select(o => m_itemRepo.GetCharacter(o)), null);
			this.m_hiddenCharacters = Atom.Func(() => m_itemRepo.GetCharacters().Where(o => o.visibleInCollection).Where(o => !m_account.HasCharacter(o.key)), null);

			this.m_revealedBoxes = Atom.Func(() => ((IEnumerable<string>)this.m_account.boxes.value).Reverse().Select(o => m_itemRepo.GetBox(o)), null);
			this.m_hiddenBoxes = Atom.Func(() => m_itemRepo.GetBoxes().Where(o => o.visibleInCollection).Where(o => !m_account.HasBox(o.key)), null);

			SetHeader(new AppSceneBase.HeaderState()
			{
				back = false,
				gold = true,
				ticket = true,
				settings = true,
				footer = true
			});

			CreateView(Defines.UI.Collection, CreateCollectionModel(), parent);
		}
		
		protected override Future TryToBuyItem(ItemDef def, model.shared.award.AwardDef award, Action onClick)
		{
			// onChoice runs once the base purchase chain completes, in addition to the onClick
			// that the base class calls on a Full result.
			return base.TryToBuyItem(def, award, onClick)
				.WhenComplete(() => onChoice());
		}

		private ICollection CreateCollectionModel()
		{
			return new Collection(
				knives: CreateKnives(),
				characters: CreateCharacters(),
				boxes: CreateBoxes()
			);
		}

		private ICollectionItems CreateKnives()
		{
			// Built once per scene through the Knives cache. Union puts hidden items after owned
			// ones and drops any item equal to one already listed.
			return Cached("Knives", () => new CollectionItems
			(
				items: Atom.Func(() =>
					m_revealedKnives.value
						.Union(m_hiddenKnives.value)
						.Select((def) => CreateKnife(def, onChoice))
						.ToArray(),
					null),
				scrollableItemsCount: Atom.Func(() => Int32.MaxValue, null)
			));
		}

		protected override void OnPause() { }

		private ICollectionItems CreateCharacters()
		{
			// Built like the knives list and cached under its own name.
			return Cached("Characters", () => new CollectionItems
			(
				items: Atom.Func(() =>
					m_revealedCharacters.value
						.Union(m_hiddenCharacters.value)
						.Select((def) => CreateCharacter(def, onChoice))
						.ToArray(),
					null),
				scrollableItemsCount: Atom.Func(() => Int32.MaxValue, null)
			));
		}

		private ICollectionItems CreateBoxes()
		{
			// Built like the knives list and cached under its own name.
			return Cached("Boxes", () => new CollectionItems
			(
				items: Atom.Func(() =>
					m_revealedBoxes.value
						.Union(m_hiddenBoxes.value)
						.Select((def) => CreateBox(def, onChoice))
						.ToArray(),
					null),
				scrollableItemsCount: Atom.Func(() => Int32.MaxValue, null)
			));
		}
	}
}
