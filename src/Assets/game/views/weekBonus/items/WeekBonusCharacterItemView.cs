/*
 * Week bonus day for a character reward, adding the model's icon sprite to the shared day and
 * state rendering.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.weekBonus.items
{
	public sealed class WeekBonusCharacterItemView : WeekBonusItemView<IWeekBonusCharacterItemViewModel>
	{
		[SerializeField, NotNull]
		public Image m_icon;

		protected override void Render()
		{
			base.Render();
			m_icon.sprite = model.icon.value;
		}
	}
}
