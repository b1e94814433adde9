/*
 * Top bar view showing the gold and ticket counters, the back and settings buttons and a
 * bad-internet indicator. On activation it hands the model's currency sub-models to the two
 * CurrencyViews, and it clears them on deactivation. Button clicks go to the model, and currency
 * simulations go to the matching counter.
 */
using DraneTro.Async;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.game.views.currencies {
	public sealed class CurrenciesView : UIView<ICurrenciesModel> {
		[System.Serializable]
		public class ToastEvent : UnityEvent<string> { }

		public Button m_backButton;
		public Button m_settingsButton;

		public CurrencyView m_goldView;
		public CurrencyView m_ticketView;

		public GameObject m_badInternet;
		public GameObject m_back;

		#region Events

		public ToastEvent m_onToast = new ToastEvent();

		#endregion

		#region Public API

		public CurrencyView gold {
			get { return m_goldView; }
		}

		public CurrencyView ticket {
			get { return m_ticketView; }
		}

		#endregion

		#region UnityEvents

		protected override void Awake() {
			base.Awake();

			m_backButton.onClick.AddListener(OnBackClick);
			m_settingsButton.onClick.AddListener(OnSettingsClick);
		}

		protected override void Activate() {
			m_goldView.SetModel(model.goldModel);
			m_ticketView.SetModel(model.ticketModel);

			// Keeps both button visibilities in step with the model while the view is active.
			bind.React(() => {
				var backVisible = model.backVisible.value;

				m_backButton.gameObject.SetActive(backVisible);
				m_settingsButton.gameObject.SetActive(model.settingsVisibility.value);
			});
		}

		protected override void Deactivate() {
			m_goldView.ResetModel();
			m_ticketView.ResetModel();
		}

		protected override void Render() {
			m_badInternet.SetActive(model.badInternet.value);
			// The back is shown when either currency counter is visible.
			m_back.SetActive(model.goldModel.visible.value || model.ticketModel.visible.value);
		}

		#endregion

		/// <summary>
		/// Raises m_onToast, so the text reaches whatever listeners are attached to that
		/// UnityEvent.
		/// </summary>
		public void Toast([NotNull] string text) {
			m_onToast.Invoke(text);
		}

		public void SimulateCurrency([NotNull] string item, int amount, Vector3 position, CurrencyPositionType type = CurrencyPositionType.Legacy) {
			// Only "gold" and "ticket" are routed; any other item string is ignored.
			switch (item) {
				case "gold":
					m_goldView.Simulate(amount, position, type);
					break;
				case "ticket":
					m_ticketView.Simulate(amount, position, type);
					break;
			}
		}

		private void OnBackClick() {
			model.OnBackClick();
		}

		private void OnSettingsClick() {
			model.OnSettingsClick();
		}
	}
}
