/*
 * Bonus button for the main menu that shows the time left and fires ready and locked events from
 * the model's ready flag; clicks forward to the model's grab handler.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

namespace Assets.game.views.mainMenu {
	public class MainMenuBonusView : UIView<IMainMenuBonusViewModel> {
		public Button m_button;
		public TMP_Text m_timeLeftText;

		[Header("Events")]
		public UnityBoolEvent m_onReady;
		public UnityBoolEvent m_onLocked;

		protected override void Awake() {
			base.Awake();

			m_button.onClick.AddListener(()=> { model.OnGrab(); });
		}

		protected override void Activate() {
			base.Activate();

			// Both reactions are registered on activation through bind, and each reruns from the
			// atoms it reads.
			bind.React(()=> m_timeLeftText.text = model.timeLeft.value);
			bind.React(() => {
				// The two events always fire as an opposite pair, so listeners get both states on
				// each change.
				if(model.ready.value) {
					m_onReady.Invoke(true);
					m_onLocked.Invoke(false);
				}else {
					m_onReady.Invoke(false);
					m_onLocked.Invoke(true);
				}
			});
		}
	}
}
