/*
 * Builds the tappable view models for knives, characters and boxes on a collection screen. It asks
 * the account about ownership and the active item, and asks PriceHelper about prices and buy
 * rules. Each model works out its state, price, rarity, sprite and requirement from functions. A
 * tap on an owned item activates it, and a tap on an unowned item starts a purchase. A purchase
 * runs the buy command, reports analytics according to the price type, and calls onClick when the
 * result is Full.
 */
using System;
using Assets.game.logic.account;
using Assets.game.logic.analytics;
using Assets.game.model.item;
using Assets.game.model.shared.award;
using Assets.game.scenes.commands;
using Assets.game.scenes.helpers;
using Assets.game.views;
using Assets.game.views.collection;
using UnityEngine;
using DraneTro.Async;
using DraneTro.resources;
using DraneTro.Unity;
using Locator = DraneTro.Unity.Locator;

namespace Assets.game.scenes.collection
{
	abstract class BaseItemCollectionScene<TView, TModel> : SingleViewScene<TView, TModel> where TView : IView<TModel>
	{
		private readonly IAccount m_account = Locator.Resolve<IAccount>();
		private readonly PriceHelper m_priceHelper = new PriceHelper();
		private readonly ResourcesService m_resources = Locator.Resolve<ResourcesService>();
		private readonly IAnalytics m_analytics = Locator.Resolve<IAnalytics>();

		protected BaseItemCollectionScene()
		{
		}
		
		/// <summary>
		/// The three award helpers handle only Box, Character and Knife awards and throw for any
		/// other type.
		/// </summary>
		private bool IsItemActive(AwardDef award)
		{
			switch (award.type)
			{
				case AwardType.Box: return m_account.activeBox.value == award.awardKey;
				case AwardType.Character: return m_account.activeCharacter.value == award.awardKey;
				case AwardType.Knife: return m_account.activeKnife.value == award.awardKey;
				default: throw new ArgumentException("Unexpected award type " + award.type);
			}
		}

		private bool HasItem(AwardDef award)
		{
			switch (award.type)
			{
				case AwardType.Box: return m_account.HasBox(award.awardKey);
				case AwardType.Character: return m_account.HasCharacter(award.awardKey);
				case AwardType.Knife: return m_account.HasKnife(award.awardKey);
				default: throw new ArgumentException("Unexpected award type " + award.type);
			}
		}

		private void ActivateItem(AwardDef award)
		{
			switch (award.type)
			{
				case AwardType.Box: m_account.ActivateBox(award.awardKey); break;
				case AwardType.Character: m_account.ActivateCharacter(award.awardKey); break;
				case AwardType.Knife: m_account.ActivateKnife(award.awardKey); break;
				default: throw new ArgumentException("Unexpected award type " + award.type);
			}
		}

		private ICollectionItemViewModel CreateItem(ItemDef itemDef, AwardDef itemAward, Action onClick)
		{			
			// The model is cached per ItemDef, so it keeps the award and onClick passed on the
			// first call for that def.
			return Cached("Item", itemDef, (def) =>
			{
				var key = def.key;
				var price = Atom.Func(() => m_priceHelper.GetLocalizedPrice(def.key, def.price));

				// Checks in priority order: active, owned, cannot be bought, then buyable. For
				// example, an owned knife that is not active is Revealed, and an unowned one with
				// an Ads price that CanBuy accepts is LockedAdsBuy.
				var getState = new Func<KnifeState>(delegate()
				{
					if (IsItemActive(itemAward))
						return KnifeState.Active;

					if (HasItem(itemAward))
						return KnifeState.Revealed;

					if (!m_priceHelper.CanBuy(def.key, def.price))
					{
						return KnifeState.LockedRequirement;
					}

					return def.price.type == model.shared.price.PriceType.Ads ? KnifeState.LockedAdsBuy : KnifeState.LockedBuy;
				});

				return new CollectionKnifeViewModel
				(
					key: key,
					state: Atom.Func(() => getState(), null),
					price: price,
					rarity: Atom.Func(() => ItemUtils.GetRarityKey(def.rarity), null),
					sprite: Atom.Func(() => m_resources.LoadSprite(def.icon), null),
					requirement: Atom.Func(() => m_priceHelper.GetLocalizedRequirement(itemAward), null),
					onTap: delegate()
					{
						// An owned item is activated and onClick runs. An unowned item starts a
						// purchase only if CanBuy allows it, otherwise the tap does nothing.
						if (HasItem(itemAward))
						{
							ActivateItem(itemAward);

							if (onClick != null)
							{
								onClick();
							}
						}
						else if (m_priceHelper.CanBuy(def.key, def.price))
						{
							TryToBuyItem(def, itemAward, onClick);
						}
					}
				);
			});
		}

		protected ICollectionItemViewModel CreateKnife(ItemDef itemDef, Action onClick)
		{
			return CreateItem(itemDef, AwardDef.NewKnifeAward(itemDef.key), onClick);
		}

		protected ICollectionItemViewModel CreateCharacter(ItemDef itemDef, Action onClick)
		{
			return CreateItem(itemDef, AwardDef.NewCharacterAward(itemDef.key), onClick);
		}

		protected ICollectionItemViewModel CreateBox(ItemDef itemDef, Action onClick)
		{
			return CreateItem(itemDef, AwardDef.NewBoxAward(itemDef.key), onClick);
		}

		/// <summary>
		/// Virtual so that a scene can add steps after the purchase chain, as CollectionScene does.
		/// </summary>
		protected virtual Future TryToBuyItem(ItemDef def, AwardDef award, Action onClick)
		{
			return Future.Value()
				.Then(() => context.ExecuteCommand(new BuyItemCommand(def.key, def.price, new[] { award })))
				.Then((result) =>
				{
					// Analytics are sent without looking at the command result, and price types
					// not listed here send nothing.
					switch (def.price.type)
					{
							case model.shared.price.PriceType.Ads:
								this.m_analytics.WatchCollectionRewardedAd(def.key, def.rarity);
								break;
							
							case model.shared.price.PriceType.Gold:
							case model.shared.price.PriceType.Ticket:
								this.m_analytics.BuyItem(def.key, def.rarity);
								break;
							
							case model.shared.price.PriceType.Real:
								this.m_analytics.PurchaseItem(def.key, def.rarity);
								break;
					}
				})
				.Then((result) =>
				{
					// onClick runs only when the command reports Full.
					if (result == BuyItemCommandResult.Full && onClick != null)
					{
						onClick();
					}
				});
		}
	}
}
