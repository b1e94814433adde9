/*
 * LocalAccount holds the player's account state in local storage. Each balance, ownership list and
 * selection is an atom bound to a short storage key, with a value from LocalAccountSettings as the
 * fallback. Derived atoms work out which roulette items are droppable: those flagged
 * droppableFromRoulette that the account does not own yet, split by rarity. SpinRoulette charges
 * the fee, advances the fee index, picks a category, item and concrete reward through the
 * switchers using those droppable sets, then grants the award and saves storage. AddAward and
 * SpinRoulette call m_storage.Save explicitly; the other mutators only assign atom values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Assets.game.logic.account.local;
using Assets.game.logic.analytics;
using Assets.game.logic.itemRepo;
using Assets.game.logic.roulette;
using Assets.game.model.item;
using Assets.game.model.shared.award;

using DraneTro.Async;
using DraneTro.Logging;
using DraneTro.Storage;
using DraneTro.Switchers;
using DraneTro.Unity;

namespace Assets.game.logic.account.local
{
	public sealed class LocalAccount : IAccount
	{
		private static readonly ILog m_log = LogManager.GetLogger(typeof(LocalAccount));

		/// <summary>
		/// Kept after construction because SpinRoulette needs the lengths of the fee tables to cap
		/// the fee indices.
		/// </summary>
		private readonly LocalAccountSettings m_settings;
		private readonly Atom<int> m_bestScore;
		private readonly Atom<int> m_gold;
		private readonly Atom<int> m_tickets;

		private readonly ItemRepo m_itemRepo = Locator.Resolve<ItemRepo>();
		private readonly Roulette m_roulette = Locator.Resolve<Roulette>();
		private readonly IStorage m_storage = Locator.Resolve<IStorage>();
		private readonly ISwitcher<string> m_knifeSwitcher = Locator.Resolve<ISwitcher<string>>(Defines.ServiceNames.Switcher.ROULETTE_KNIVES);
		private readonly ISwitcher<string> m_characterSwitcher = Locator.Resolve<ISwitcher<string>>(Defines.ServiceNames.Switcher.ROULETTE_CHARACTERS);
		private readonly ISwitcher<string> m_boxSwitcher = Locator.Resolve<ISwitcher<string>>(Defines.ServiceNames.Switcher.ROULETTE_BOXES);
		private readonly ISwitcher<RouletteCategory> m_categorySwitcher = Locator.Resolve<ISwitcher<RouletteCategory>>(Defines.ServiceNames.Switcher.ROULETTE_CATEGORY);
		private readonly ISwitcher<RouletteItem> m_itemSwitcher = Locator.Resolve<ISwitcher<RouletteItem>>(Defines.ServiceNames.Switcher.ROULETTE_ITEM);
		private readonly IAnalytics m_analytics = Locator.Resolve<IAnalytics>();

		/// <summary>
		/// Positions in m_settings.m_rouletteGoldFee and m_rouletteTicketFee. Each spin of the
		/// matching kind moves its index forward by one, and the index stops at the last entry.
		/// </summary>
		private readonly Atom<int> m_spinGoldFeeIndex;
		private readonly Atom<int> m_spinTicketsFeeIndex;

		private readonly Atom<string> m_activeKnife;
		private readonly Atom<string> m_activeCharacter;
		private readonly Atom<string> m_activeBox;

		private readonly Atom<string[]> m_levels;

		private readonly Atom<string[]> m_knives;
		private readonly Atom<string[]> m_characters;
		private readonly Atom<string[]> m_boxes;

		private readonly Atom<string[]> m_chapters;

		private readonly Atom<bool> m_adsDisabled;

		private readonly Atom<string[]> m_grabbedSets;

		/// <summary>
		/// Items flagged droppableFromRoulette whose key the account does not yet own, for each of
		/// the three item kinds.
		/// </summary>
		private readonly IAtom<IEnumerable<ItemDef>> m_droppableKnives;
		private readonly IAtom<IEnumerable<ItemDef>> m_droppableCharacters;
		private readonly IAtom<IEnumerable<ItemDef>> m_droppableBoxes;

		/// <summary>
		/// Filled in the constructor with one entry for each rarity in ItemUtils.AllItemRarities.
		/// IsDroppable and SpinRoulette index these dictionaries directly, so a rarity missing here
		/// would throw KeyNotFoundException.
		/// </summary>
		private readonly Dictionary<ItemRarity, IAtom<IEnumerable<ItemDef>>> m_droppableKnivesByRarity = new Dictionary<ItemRarity, IAtom<IEnumerable<ItemDef>>>();
		private readonly Dictionary<ItemRarity, IAtom<IEnumerable<ItemDef>>> m_droppableCharactersByRarity = new Dictionary<ItemRarity, IAtom<IEnumerable<ItemDef>>>();
		private readonly Dictionary<ItemRarity, IAtom<IEnumerable<ItemDef>>> m_droppableBoxesByRarity = new Dictionary<ItemRarity, IAtom<IEnumerable<ItemDef>>>();

		/// <summary>
		/// Per-level records: the getter returns null when nothing is stored for the level, and the
		/// setter writes the stringified data back under the same key.
		/// </summary>
		private readonly AtomCollection<string, LevelData> m_levelDatas;

		public LocalAccount(LocalAccountSettings settings)
		{
			m_settings = settings;
			// The string keys identify the saved entries, so changing a key makes the account read
			// a different entry.
			m_adsDisabled = AtomStorage.BoolValue(m_storage, "adsdis", false);

			m_bestScore = AtomStorage.IntValue(m_storage, "best", 0);
			m_gold = AtomStorage.IntValue(m_storage, "gold", settings.m_initialGold);
			m_tickets = AtomStorage.IntValue(m_storage, "tickets", settings.m_iitialTickets);
			m_spinGoldFeeIndex = AtomStorage.IntValue(m_storage, "sg", settings.m_initialSpinGoldFeeIndex);
			m_spinTicketsFeeIndex = AtomStorage.IntValue(m_storage, "st", settings.m_initialSpinTicketFeeIndex);

			m_activeKnife = AtomStorage.StringValue(m_storage, "ak", settings.m_initialActiveKnife);
			m_activeCharacter = AtomStorage.StringValue(m_storage, "ac", settings.m_initialActiveCharacter);
			m_activeBox = AtomStorage.StringValue(m_storage, "ab", settings.m_initialActiveBox);

			m_knives = AtomStorage.StringArrayValue(m_storage, "k", settings.m_initialKnives);
			m_characters = AtomStorage.StringArrayValue(m_storage, "c", settings.m_initialCharacters);
			m_boxes = AtomStorage.StringArrayValue(m_storage, "b", settings.m_initialBoxes);

			m_levels = AtomStorage.StringArrayValue(m_storage, "lls", settings.m_initialLevels);
			m_chapters = AtomStorage.StringArrayValue(m_storage, "cptrs", settings.m_initialChapters);

			m_grabbedSets = AtomStorage.StringArrayValue(m_storage, "gis", settings.m_initialRevealedSets);

			// The fee is read from the table at the current index. For example, a gold fee table
			// {100, 200, 400} at index 1 gives 200.
			spinGoldFee = Atom.Func(() => settings.m_rouletteGoldFee[m_spinGoldFeeIndex.value]);
			spinTicketsFee = Atom.Func(() => settings.m_rouletteTicketFee[m_spinTicketsFeeIndex.value]);

			m_levelDatas = new AtomCollection<string, LevelData>(level =>
			{
				// Level keys are the "lvldt" prefix joined to the level name.
				var key = "lvldt" + level;
				if (m_storage.HasKey(key))
				{
					return LevelData.Parse(m_storage.GetString(key, string.Empty));
				}
				else
				{
					// A null result marks a level with no saved data, so callers of
					// GetDataForLevel must handle null.
					return null;
				}
			}, (level, next) =>
			{
				var key = "lvldt" + level;
				m_storage.SetString(key, next.Stringify());
			});

			// Keeps definitions that can drop from the roulette and that the ownership check
			// reports as not owned.
			Func<ItemDef[], Func<string, bool>, IEnumerable<ItemDef>> getDroppable = (defs, exists) =>
				defs
				.Where(o => o.droppableFromRoulette)
				.Where(o => !exists(o.key));

			// HasKnife, HasCharacter and HasBox are reached through the IAccount view of this
			// object.
			IAccount iaccount = this;
			m_droppableKnives = Atom.Func(() => getDroppable(m_itemRepo.GetKnives(), iaccount.HasKnife));
			m_droppableCharacters = Atom.Func(() => getDroppable(m_itemRepo.GetCharacters(), iaccount.HasCharacter));
			m_droppableBoxes = Atom.Func(() => getDroppable(m_itemRepo.GetBoxes(), iaccount.HasBox));

			foreach (var r in ItemUtils.AllItemRarities)
			{
				// Each lambda captures its own loop rarity and narrows the matching droppable
				// atom's current value to that rarity.
				Func<IAtom<IEnumerable<ItemDef>>, IEnumerable<ItemDef>> getDroppableByRarity = defs => defs.value.Where(o => o.rarity == r);
				m_droppableKnivesByRarity.Add(r, Atom.Func(() => getDroppableByRarity(m_droppableKnives)));
				m_droppableCharactersByRarity.Add(r, Atom.Func(() => getDroppableByRarity(m_droppableCharacters)));
				m_droppableBoxesByRarity.Add(r, Atom.Func(() => getDroppableByRarity(m_droppableBoxes)));
			}

			// Seeds the roulette's item amounts from the current gold fee before any spin happens.
			m_roulette.UpdateItemsAmounts(spinGoldFee.value);
		}

		public IAtom<bool> adsDisabled { get { return m_adsDisabled; } }

		public IAtom<int> bestScore { get { return m_bestScore; } }
		public IAtom<int> gold { get { return m_gold; } }
		public IAtom<int> tickets { get { return m_tickets; } }
		public IAtom<string> activeKnife { get { return m_activeKnife; } }
		public IAtom<string> activeCharacter { get { return m_activeCharacter; } }
		public IAtom<string> activeBox { get { return m_activeBox; } }
		public IAtom<string[]> knives { get { return m_knives; } }
		public IAtom<string[]> characters { get { return m_characters; } }
		public IAtom<string[]> boxes { get { return m_boxes; } }
		public IAtom<string[]> levels { get { return m_levels; } }
		public IAtom<string[]> chapters { get { return m_chapters; } }
		public IAtom<string[]> grabbedSets { get { return m_grabbedSets; } }

		public IAtom<int> spinGoldFee { get; private set; }
		public IAtom<int> spinTicketsFee { get; private set; }

		/// <summary>
		/// Throws and leaves the balance unchanged when the amount exceeds it. For example, with 50
		/// gold, DecrementGold(80) throws and gold stays 50.
		/// </summary>
		public void DecrementGold(int gold)
		{
			if (m_gold.value < gold)
				throw new InvalidOperationException("No gold");
			m_gold.value -= gold;
		}

		public void DecrementTicket(int ticket)
		{
			if (m_tickets.value < ticket)
				throw new InvalidOperationException("No ticket");

			m_tickets.value -= ticket;
		}

		/// <summary>
		/// Assigning through the collection runs its setter, which writes the stringified data to
		/// storage.
		/// </summary>
		public void SaveDataForLevel(string level, LevelData data)
		{
			m_levelDatas.Get(level).value = data;
		}

		public LevelData GetDataForLevel(string level)
		{
			return m_levelDatas.Get(level).value;
		}

		public void DisableAds()
		{
			m_adsDisabled.value = true;
		}

		/// <summary>
		/// Returns early for a level already present; Union would also drop the duplicate.
		/// </summary>
		public void AddLevel(string level)
		{
			if (m_levels.value.Contains(level))
				return;

			m_levels.value = m_levels.value.Union(new[] {level}).ToArray();
		}

		public void AddChapter(string chapter)
		{
			if (m_chapters.value.Contains(chapter))
				return;

			m_chapters.value = m_chapters.value.Union(new[] {chapter}).ToArray();
		}

		public void ActivateKnife(string knife)
		{
			if (!knives.value.Contains(knife))
				throw new ArgumentException();

			m_log.DebugFormat("ActivateKnife: {0}", knife);

			m_activeKnife.value = knife;
		}

		public void ActivateCharacter(string character)
		{
			if (!characters.value.Contains(character))
				throw new ArgumentException();

			m_log.DebugFormat("ActivateCharacter: {0}", character);

			m_activeCharacter.value = character;
		}

		public void ActivateBox(string box)
		{
			if (!boxes.value.Contains(box))
				throw new ArgumentException();

			m_log.DebugFormat("ActivateBox: {0}", box);

			m_activeBox.value = box;
		}

		public void AddAward(AwardDef awardDef)
		{
			m_log.DebugFormat("GrantAward: {0}", awardDef);

			AddAwardInternal(awardDef);

			m_storage.Save();
		}

		public void GiveFlipReward(int gold, int score)
		{
			m_log.DebugFormat("GiveFlipReward: gold={0}, score={1}", gold, score);

			AddGold(gold);
			// The best score only rises. For example, with best 30 and a score of 20, it stays 30.
			m_bestScore.value = Math.Max(m_bestScore.value, score);
		}

		/// <summary>
		/// No early return here; Union still keeps a single copy of the key.
		/// </summary>
		public void GrabSet(string key)
		{
			m_grabbedSets.value = m_grabbedSets.value.Union(new[] {key}).ToArray();
		}

		private class SpinData
		{
			public string spinType;
			public AwardDef reward;
		}

		/// <summary>
		/// Types other than knife, character and box, such as gold and ticket, always count as
		/// droppable. An item type counts as droppable only while at least one unowned droppable
		/// item of that rarity remains.
		/// </summary>
		private bool IsDroppable(string type, string rarity)
		{
			switch (type)
			{
				case "knife":
					return m_droppableKnivesByRarity[ItemUtils.GetRarity(rarity)].value.Any();

				case "character":
					return m_droppableCharactersByRarity[ItemUtils.GetRarity(rarity)].value.Any();

				case "box":
					return m_droppableBoxesByRarity[ItemUtils.GetRarity(rarity)].value.Any();

				default:
					return true;
			}
		}

		/// <summary>
		/// The fee is taken before any reward is chosen, so a spin that throws later has already
		/// charged the account. onFeeTaked runs right after the charge.
		/// </summary>
		public Future<AwardDef> SpinRoulette(SpinType spinType, Action onFeeTaked = null)
		{
			return

				Future.Run(() =>
				{
					var spinData = new SpinData();

					spinData.spinType = spinType == SpinType.Gold ? "gold" : "ticket";

					m_log.DebugFormat("SpinRoulette: type={0}", spinType);

					if (spinType == SpinType.Gold)
					{
						// TakeGold throws when gold is short, which stops the spin before
						// analytics, the index change or any reward.
						TakeGold(spinGoldFee.value);
						m_analytics.SpinRouletteGold(spinGoldFee.value);
					}
					else if (spinType == SpinType.Tickets)
					{
						TakeTicket(spinTicketsFee.value);
						m_analytics.SpinRouletteTicket();
					}
					else
					{
						throw new ArgumentException();
					}

					if (onFeeTaked != null)
						onFeeTaked();

					if (spinType == SpinType.Gold)
					{
						// Example: with a three-entry table and the index at 2, Math.Min(3, 2)
						// keeps it at 2, so the fee stays at the last price.
						m_spinGoldFeeIndex.value = Math.Min(m_spinGoldFeeIndex.value + 1, m_settings.m_rouletteGoldFee.Length - 1);
					}

					if (spinType == SpinType.Tickets)
					{
						m_spinTicketsFeeIndex.value = Math.Min(m_spinTicketsFeeIndex.value + 1, m_settings.m_rouletteTicketFee.Length - 1);
					}

					m_roulette.Refresh();

					// Categories stay in only if every one of their rarities can still drop. This
					// stops a category from being chosen when it has nothing left to give.
					var categories = m_roulette
						.GetCategories()
						.Where(c => c.rarities.All(r => IsDroppable(c.type, r)))
						.ToArray();

					var category = m_categorySwitcher.Switch(categories);

					// Items of a type and rarity with nothing left unowned are removed before the
					// item switcher chooses.
					var items = m_roulette
						.GetItems(category)
						.Where(o => IsDroppable(o.type, o.rarity))
						.ToArray();

					var item = m_itemSwitcher.Switch(items);

					// Counts the pick in the category and recalculates its probabilities around
					// the chosen item.
					category.goods++;
					category.RecalculateProbabilties(item);

					switch (item.type)
					{
						case "knife":

							// Chooses a concrete knife from the unowned droppable knives of the
							// won rarity. The list passed the IsDroppable filter above, so it held
							// at least one entry when checked.
							var knives = m_droppableKnivesByRarity[ItemUtils.GetRarity(item.rarity)]
								.value
								.Select(k => k.key)
								.ToArray();

							var knife = m_knifeSwitcher.Switch(knives);

							var knifeDef = m_itemRepo.GetKnife(knife);

							spinData.reward = AwardDef.NewKnifeAward(knifeDef.key);

							break;

						case "character":

							var characters = m_droppableCharactersByRarity[ItemUtils.GetRarity(item.rarity)]
								.value
								.Select(k => k.key)
								.ToArray();

							var character = m_characterSwitcher.Switch(characters);

							var characterDef = m_itemRepo.GetCharacter(character);

							spinData.reward = AwardDef.NewCharacterAward(characterDef.key);

							break;

						case "box":

							var boxes = m_droppableBoxesByRarity[ItemUtils.GetRarity(item.rarity)]
								.value
								.Select(k => k.key)
								.ToArray();

							var box = m_boxSwitcher.Switch(boxes);

							var boxDef = m_itemRepo.GetBox(box);

							spinData.reward = AwardDef.NewBoxAward(boxDef.key);

							break;

						case "gold":
							// Currency rewards take their amount from the roulette item rather
							// than from the item repo.
							var goldAmount = item.amount.Get();
							spinData.reward = AwardDef.NewGoldAward(goldAmount);
							break;

						case "ticket":
							var ticketsAmount = item.amount.Get();
							spinData.reward = AwardDef.NewTicketAward(ticketsAmount);
							break;

						default:
							// Any item type other than the five handled here throws, and no reward
							// is granted.
							throw new Exception("Unknown award type " + item.type);
					}

					m_log.DebugFormat("SpinReward: {0}", spinData.reward);

					return spinData;
				})

				.Then(spinData =>
				{
					// update inventory
					AddAward(spinData.reward);

					// Recomputes item amounts from the gold fee, which may have changed when the
					// index advanced during this spin.
					m_roulette.UpdateItemsAmounts(spinGoldFee.value);

					// persist spin
					m_storage.Save();
				})

				.Then(data => Future.Value(data.reward));
		}

		/// <summary>
		/// Same check as DecrementGold but throws without a message; SpinRoulette uses this one.
		/// </summary>
		public void TakeGold(int amount)
		{
			if (m_gold.value < amount)
				throw new InvalidOperationException();

			m_gold.value -= amount;
		}

		public void TakeTicket(int amount)
		{
			if (m_tickets.value < amount)
				throw new InvalidOperationException();

			m_tickets.value -= amount;
		}

		/// <summary>
		/// Sends each award type to its adder; Level awards unlock a level through AddLevel.
		/// Unknown types throw ArgumentOutOfRangeException.
		/// </summary>
		private void AddAwardInternal(AwardDef awardDef)
		{
			switch (awardDef.type)
			{
				case AwardType.Gold:
					AddGold(awardDef.amount);
					break;

				case AwardType.Ticket:
					AddTicket(awardDef.amount);
					break;

				case AwardType.Knife:
					AddKnife(awardDef.awardKey);
					break;

				case AwardType.Character:
					AddCharacter(awardDef.awardKey);
					break;

				case AwardType.Box:
					AddBox(awardDef.awardKey);
					break;

				case AwardType.Level:
					AddLevel(awardDef.awardKey);
					break;

				default:
					throw new ArgumentOutOfRangeException("awardDef.type", "Unknown: " + awardDef.type);
			}
		}

		/// <summary>
		/// No upper bound or sign check, so the caller decides whether the amount is valid.
		/// </summary>
		private void AddGold(int amount)
		{
			m_gold.value += amount;
		}

		private void AddTicket(int amount)
		{
			m_tickets.value += amount;
		}

		/// <summary>
		/// Owning the knife already makes this a no-op, so duplicate awards do not add a second
		/// copy.
		/// </summary>
		private void AddKnife(string knife)
		{
			if (knives.value.Any(k => k == knife))
				return;

			m_knives.value = m_knives.value.Union(new[] {knife}).ToArray();
		}

		private void AddCharacter(string character)
		{
			if (characters.value.Any(k => k == character))
				return;

			m_characters.value = m_characters.value.Union(new[] {character}).ToArray();
		}

		private void AddBox(string box)
		{
			if (boxes.value.Any(k => k == box))
				return;

			m_boxes.value = m_boxes.value.Union(new[] {box}).ToArray();
		}
	}
}
