/*
 * Shows one chapter unlock requirement as a toggle that mirrors its unlocked flag plus an optional
 * description text; LMChapterLock only holds both atoms.
 */
using DraneTro.Async;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Assets.game.views.levelsMap {
	public sealed class LM_ChapterLockView : UIView<ILMChapterLock> {
		[NotNull]
		public Toggle m_unlockedToggle;
		public TMP_Text m_descriptionText;

		protected override void Render() {
			base.Render();
			m_unlockedToggle.isOn = model.unlocked.value;
			// The description text is optional: Unity's object truth test skips it when it is
			// unassigned or destroyed.
			if (m_descriptionText) {
				m_descriptionText.text = model.description.value;
			}
		}
	}

	public class LMChapterLock : ILMChapterLock {
		public LMChapterLock(IAtom<bool> unlocked, IAtom<string> description) {
			this.unlocked = unlocked;
			this.description = description;
		}

		public IAtom<bool> unlocked { get; private set; }
		public IAtom<string> description { get; private set; }
	}
}
