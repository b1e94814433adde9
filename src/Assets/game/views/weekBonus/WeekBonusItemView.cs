/*
 * Base for one day in the week bonus view, which renders the day text and turns the unlocked,
 * tomorrow and today markers on or off from the model's state. Subclasses extend Render for their
 * reward type. model and SetModel typed as IWeekBonusItemViewModel let callers drive any subclass
 * through that type.
 */
using DraneTro.Async;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.weekBonus
{
	public class WeekBonusItemView<TWeekBonusItemViewModel> : UIView<TWeekBonusItemViewModel>, IWeekBonusItemView
		where TWeekBonusItemViewModel : IWeekBonusItemViewModel
	{
		[SerializeField, NotNull]
		public TMP_Text m_dayText;
		[SerializeField]
		public GameObject m_unlocked;
		[SerializeField]
		public GameObject m_tomorrow;
		[SerializeField]
		public GameObject m_today;

		IWeekBonusItemViewModel IView<IWeekBonusItemViewModel>.model
		{
			get
			{
				return model;
			}
		}

		/// <summary>
		/// The cast throws InvalidCastException if the model is not of this view's own model type.
		/// </summary>
		public void SetModel(IWeekBonusItemViewModel model)
		{
			base.SetModel((TWeekBonusItemViewModel)model);
		}

		protected override void Render()
		{
			base.Render();
			m_dayText.text = model.day.value;
			var state = model.state.value;
			// Relies on enum order: every state ordered at or before Earlier shows the unlocked
			// mark. Each marker object is optional.
			if (m_unlocked) m_unlocked.SetActive(state <= WeekBonusItemState.Earlier);
			if (m_tomorrow) m_tomorrow.SetActive(state == WeekBonusItemState.Tomorrow);
			if (m_today) m_today.SetActive(state == WeekBonusItemState.Today);
		}
	}
}
