/*
 * Models a persisted prize roulette: a Roulette owns categories built from its definition, and
 * each category owns items that carry a weight and an amount rule. A category's weight comes from
 * how many of its slots are still unclaimed, using totals that Refresh recomputes from stored
 * per-category counters and resets once every slot is claimed. After a win, the taken item loses a
 * fraction of its weight, and the loss is spread over the other items in proportion to their
 * weights. Counters and weights are stored under the roulette key plus the entry name, and unnamed
 * entries live only in memory.
 */
using System;
using System.Collections.Generic;

using Assets.game.model.roulette;

using DraneTro.Switchers.Probability;
using DraneTro.Storage;

using UnityEngine;

namespace Assets.game.logic.roulette
{
	public class SingleAmount : IRouletteAmount
	{
		public SingleAmount(int amount)
		{
			m_amount = amount;
		}

		public int Get()
		{
			return m_amount;
		}

		readonly int m_amount;
	}
	
	public class RangeAmount : IRouletteAmount
	{
		public RangeAmount(int amountMin, int amountMax)
		{
			m_amountMin = amountMin;
			m_amountMax = amountMax;
		}

		public int Get()
		{
			// The cast truncates toward zero, e.g. min 10, max 20 and Random.value 0.55 give 15.5,
			// which becomes 15.
			return (int)(m_amountMin + UnityEngine.Random.value * (m_amountMax - m_amountMin));
		}

		readonly int m_amountMin;
		readonly int m_amountMax;
	}
	
	public class MultipliedRangeAmount : IRouletteAmount
	{
		public MultipliedRangeAmount(float amountMin, float amountMax, string multName)
		{
			m_amountMinMult = amountMin;
			m_amountMaxMult = amountMax;
			m_multName = multName;
		}

		public string multiplierName { get { return m_multName; } }
		public void SetMultiplier(float mult)
		{
			m_mult = mult;
		}

		public int Get()
		{
			// The bounds scale with the multiplier set through UpdateItemsAmounts, and m_mult
			// stays 0 until then, so Get returns 0. For example, a multiplier of 40 with factors
			// 0.5 and 1.5 gives a range of 20 to 60.
			float amountMin = m_mult * m_amountMinMult;
			float amountMax = m_mult * m_amountMaxMult;
			return (int)(amountMin + UnityEngine.Random.value * (amountMax - amountMin));
		}

		readonly string m_multName;
		readonly float m_amountMinMult;
		readonly float m_amountMaxMult;
		float m_mult;
	}

	public class RouletteCategory: IHasProbability
	{
		internal RouletteCategory(Roulette roulette, string key, RouletteCategoryDef def, IStorage storage)
		{
			m_storage = storage;
			m_roulette = roulette;
			m_def = def;
			// When the category name is null, goods neither reads nor writes storage under this
			// key.
			m_prefsKey = key + def.name;
			m_items = new RouletteItem[def.items.Length];
			for (int i = 0; i < m_items.Length; ++i)
			{
				m_items[i] = new RouletteItem(key, def.items[i], m_storage);
			}
		}

		public float probability
		{
			get 
			{
				// Divides this category's unclaimed slots by the roulette's unclaimed slots. For
				// example, a count of 3 with 1 claimed, against totals of 10 with 4 claimed, gives
				// 2/6, about 0.333. This relies on Refresh having set totalCount and tries.
				return (float)(count-goods)/(m_roulette.totalCount - m_roulette.tries);
			}
		}

		public string[] rarities
		{
			get { return m_def.rarities; }
		}
		
		public int count
		{
			get { return m_def.count; }
		}
		
		public string name
		{
			get { return m_def.name; }
		}

		public string type
		{
			get { return m_def.type; }
		}
		
		internal RouletteItem[] items 
		{
			get { return m_items; }
		}

		internal int goods
		{
			get
			{
				if (name == null)
				{
					return 0;
				}
				return m_storage.GetInt(m_prefsKey, 0);
			}
			set
			{
				if (name == null)
				{
					return;
				}
				m_storage.SetInt(m_prefsKey, value);
			}
		}

		internal void RecalculateProbabilties(RouletteItem taked)
		{
			// For example, take items weighted 0.5 (the taken one, decrease 0.2), 0.3 and 0.2. The
			// taken item drops by 0.1 to 0.4, the others total 0.5 so mod is 0.2, and they become
			// 0.36 and 0.24; the sum stays 1.0.
			float v_to_change = taked.DecreaseProbability();
			List<RouletteItem> v_all = new List<RouletteItem>(m_items);
			v_all.Remove(taked);
			float total = 0f;
			foreach(var r in v_all)
			{
				total += r.probability;
			}
			
			foreach (var r in v_all)
			{
				float mod = v_to_change / total;
				r.IncreaseProbability(mod);
			}
		}
		
		readonly IStorage m_storage;
		readonly Roulette m_roulette;
		readonly RouletteCategoryDef m_def;
		readonly RouletteItem[] m_items;
		string m_prefsKey;
	}
	
	public class RouletteItem: IHasProbability
	{
		internal RouletteItem(string key, RouletteItemDef def, IStorage storage)
		{
			m_storage = storage;
			m_def = def;
			m_prefsKey = key + name;
			if (name != null)
			{
				// For named items, the stored weight overrides the definition's probability. The
				// key read here is the same string as m_prefsKey.
				m_propability = m_storage.GetFloat(key + name, def.probability);
			}
			else
			{
				m_propability = def.probability;
			}
			// Any unrecognised amountType, including null, falls back to a fixed amount cast from
			// def.amount.
			switch (def.amountType)
			{
			case "range_gold_multiplied":
				m_amount = new MultipliedRangeAmount(def.amountMin, def.amountMax, "gold");
				break;
			case "range":
				m_amount = new RangeAmount((int)def.amountMin, (int)def.amountMax);
				break;
			default:
				m_amount = new SingleAmount((int)def.amount);
				break;
			}
		}
		
		public float probability
		{
			get { return m_propability; }
		}
		
		public string name
		{
			get { return m_def.name; }
		}

		public string type
		{
			get { return m_def.type; }
		}

		public IRouletteAmount amount
		{
			get { return m_amount; }
		}	

		public string rarity
		{
			get { return m_def.rarity; }
		}	

		internal float DecreaseProbability() 
		{
			float toChange = m_propability * m_def.probabilityDecrease;
			m_propability -= toChange;
			SaveProbability();
			return toChange;
		}

		internal float IncreaseProbability(float modifier)
		{
			float toChange = probability * modifier;
			m_propability += toChange;
			SaveProbability();
			return toChange;
		}

		void SaveProbability()
		{
			if (name == null)
			{
				return;
			}
			// The saved weight is rounded to five decimals, so a reloaded weight can differ
			// slightly from the one in memory.
			m_storage.SetFloat(m_prefsKey, (float)Math.Round(probability, 5));
		}

		readonly IStorage m_storage;
		readonly RouletteItemDef m_def;
		readonly IRouletteAmount m_amount;
		float m_propability;
		string m_prefsKey;
	}

	public class Roulette
	{
		/// <summary>
		/// Refresh sets both values: totalCount is the sum of category counts, and tries is the sum
		/// of claimed slots.
		/// </summary>
		internal int totalCount {get; set;}
		internal int tries {get; set;}	

		public Roulette(RouletteDef def, IStorage storage)
		{
			m_def = def;
			m_categories = new RouletteCategory[m_def.categories.Length];
			for (int i = 0; i < m_categories.Length; ++i)
			{
				m_categories[i] = new RouletteCategory(this, def.key, m_def.categories[i], storage);
			}
			// The totals must exist before any category probability is read.
			Refresh();
		}

		public RouletteDef def { get { return m_def; } }

		public RouletteCategory[] GetCategories()
		{
			return m_categories;
		}

		public RouletteItem[] GetItems(RouletteCategory winnedCategory)
		{
			return winnedCategory.items;
		}
		
		public void Refresh()
		{
			totalCount = 0;
			tries = 0;
			foreach (var category in GetCategories())
			{
				totalCount += category.count;
				tries += category.goods;
			}

			// Once every slot is claimed, all counters reset so the roulette starts over, e.g.
			// counts 3 and 2 with 3 and 2 claimed.
			if (tries == totalCount)
			{
				tries = 0;
				foreach (var category in GetCategories())
				{
					category.goods = 0;
				}
			}
		}

		/// <summary>
		/// Only multiplied-range items named "gold" take goldFee as their multiplier, and the other
		/// amount rules are left unchanged.
		/// </summary>
		public void UpdateItemsAmounts(int goldFee)
		{
			for (int i = 0; i < m_categories.Length; ++i)
			{
				for (int j = 0; j < m_categories[i].items.Length; ++j)
				{
					var amount = m_categories[i].items[j].amount as MultipliedRangeAmount;
					if (amount != null && amount.multiplierName == "gold")
					{
						amount.SetMultiplier(goldFee);
					}
				}
			}
		}

		readonly	 RouletteCategory[] m_categories;
		readonly RouletteDef m_def;
	}
}
