/*
 * Week bonus day for a currency reward that shows the amount and activates only the roots whose
 * type string equals the model's currency type.
 */
using System;
using TMPro;
using UnityEngine;

namespace Assets.game.views.weekBonus.items
{
	public sealed class WeekBonusCurrencyItemView : WeekBonusItemView<IWeekBonusCurrencyItemViewModel>
	{
		[Serializable]
		public class CurrencyRoot
		{
			public string type;
			public GameObject gameObject;
		}

		[SerializeField]
		public TMP_Text m_amount;
		[SerializeField]
		public CurrencyRoot[] m_roots;

		protected override void Render()
		{
			base.Render();
			m_amount.text = model.amount.value;
			var type = model.type.value;
			for (var i = 0; i < m_roots.Length; i++)
			{
				var currencyRoot = m_roots[i];
				// With no match every root is off, and with duplicate types each matching root is
				// on.
				currencyRoot.gameObject.SetActive(currencyRoot.type == type);
			}
		}
	}
}
