/*
 * Loading screen with a progress slider, a message and the application version. Update moves the
 * slider toward the model's progress each frame, Activate resets slider and texts, and Render
 * replaces the message with the model's one.
 */
using DraneTro.Async;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.loader {
	public class LoaderView : UIAnimatedView<LoaderViewModel> {
		public Slider m_progress;
		public TMP_Text m_message;
		public TMP_Text m_versionText;

		public float m_progressSpeed = 200f;
		public string m_versionFormat = "v{0}";

		private void Update() {
			// Update runs every frame, including before a model is bound.
			if (model == null) {
				return;
			}

			var target = model.progress.value;
			var current = m_progress.value;

			// A lower target is applied at once, while a higher one is approached by at most speed
			// × frame time: at 200 and 60 fps that is about 3.3 units per frame.
			m_progress.value = target < current ? target : Mathf.MoveTowards(m_progress.value, target, m_progressSpeed * Time.deltaTime);
		}


		protected override void Activate() {
			base.Activate();
			m_progress.value = 0;
			// Shown until Render writes the model's message.
			m_message.text = "LOADING";
			// The version format's {0} receives Application.version, giving "v" plus the version
			// by default.
			m_versionText.text = string.Format(m_versionFormat, Application.version);
		}

		protected override void Render() {
			base.Render();
			m_message.text = model.message.value;
		}
	}

	public class LoaderViewModel {
		public IAtom<int> progress { get; set; }
		public IAtom<string> message { get; set; }
	}
}
