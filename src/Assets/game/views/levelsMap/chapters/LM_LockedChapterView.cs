/*
 * List entry for a chapter that is still locked: a header, two requirement rows (complete all
 * levels, collect stars) and an unlock button. LMLockedChapter holds the key, sub-models, the
 * can-unlock atom and the click callback given to its constructor. Sub-views are bound in Activate
 * and released in Deactivate, and Render only updates the unlock button.
 */
using DraneTro.Async;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.levelsMap.chapters {
	public sealed class LM_LockedChapterView : LM_ChapterView<ILMLockedChapter> {
		[Header("Header")]
		public LM_ChapterHeaderView m_headerView;

		[Header("Requirements")]
		public LM_ChapterLockView m_completeAllLevels;
		public LM_ChapterLockView m_collectStars;

		[Header("Buttons")]
		public Button m_unlockButton;

		protected override void Awake() {
			base.Awake();
			// Reads model at click time, so the current chapter's unlock callback is invoked.
			m_unlockButton.onClick.AddListener(() => model.OnUnlockClick());
		}

		protected override void Activate() {
			base.Activate();

			// Each sub-view gets its own model slice; Deactivate releases the same three.
			m_headerView.SetModel(model.header);
			m_completeAllLevels.SetModel(model.completeLevels);
			m_collectStars.SetModel(model.collectStars);
		}

		protected override void Deactivate() {
			base.Deactivate();
			m_headerView.ResetModel();
			m_completeAllLevels.ResetModel();
			m_collectStars.ResetModel();
		}

		protected override void Render() {
			base.Render();
			// The unlock button is disabled, not hidden, while unlocking is not allowed.
			m_unlockButton.interactable = model.canUnlock.value;
		}

		/// <summary>
		/// Size comes from the prefab's own rect, not from the model.
		/// </summary>
		protected override Vector2 CalcSize(ILMLockedChapter model) => rectTransform.rect.size;
	}

	public class LMLockedChapter : ILMLockedChapter {
		public LMLockedChapter(string key, ILMChapterHeader header, ILMChapterLock completeLevels, ILMChapterLock collectStars, IAtom<bool> canUnlock, Action onUnlockClick) {
			this.key = key;
			this.header = header;
			this.completeLevels = completeLevels;
			this.collectStars = collectStars;
			this.canUnlock = canUnlock;
			this.onUnlockClick = onUnlockClick;
		}

		public ILMChapterHeader header { get; private set; }
		public ILMChapterLock completeLevels { get; private set; }
		public ILMChapterLock collectStars { get; private set; }
		public IAtom<bool> canUnlock { get; private set; }
		public string key { get; private set; }

		public Action onUnlockClick { get; private set; }
		public void OnUnlockClick() => onUnlockClick.TryInvoke();
	}
}
