/*
 * Scrollable list of chapters that chooses a prefab for each chapter model by its kind and can
 * animate the scroll to the end. LMChaptersList supplies the chapter array atom and a count of
 * scrollable items.
 */
using Assets.game.views.common;
using Assets.game.views.common.list;
using Assets.game.views.levelsMap.chapters;
using DraneTro.Async;
using DraneTro.Tweening;
using System;
using UnityEngine;

namespace Assets.game.views.levelsMap {
	public sealed class LM_ChaptersListView : ScrollListView<ILMChapterView, ILMChapter> {
		[Header("Prefabs")]
		[SerializeField, NotNull] private LM_RevealedChapterView m_revealedChapterPrefab;
		[SerializeField, NotNull] private LM_LockedChapterView m_lockedChapterPrefab;
		[SerializeField, NotNull] private LM_ComingSoonChapterView m_comingSoonChapterPrefab;

		public float m_scrollToBottomDuration = 1f;

		/// <summary>
		/// Checks run in order, so a model that matches more than one interface gets the first
		/// match, the locked prefab before the others. A model of any other kind throws
		/// ArgumentException, and a null model fails with NullReferenceException on GetType.
		/// </summary>
		protected override ILMChapterView ResolveView(ILMChapter itemModel) {
			if (itemModel is ILMLockedChapter) {
				return m_lockedChapterPrefab;
			}

			if (itemModel is ILMRevealedChapter) {
				return m_revealedChapterPrefab;
			}

			if (itemModel is ILMComingSoonChapter) {
				return m_comingSoonChapterPrefab;
			}

			throw new ArgumentException("Unexpected model " + itemModel.GetType().Name);
		}

		TweenBase m_scrollToBottomTween;
		internal void ScrollToEnd() {
			// A running scroll tween is cancelled first so two tweens never write the scroll
			// position at once.
			m_scrollToBottomTween?.Cancel();

			// The tween always starts from 1 and runs to 0, which for a Unity scroll rect is top
			// to bottom, so it jumps to the top and then eases down.
			float startPosition = 1f;
			float endPosition = 0f;

			m_scrollToBottomTween = Tween
				.fromTo(startPosition, endPosition, m_scrollToBottomDuration, Easings.CircEaseOut,
				(float v) => {
					scroll.verticalNormalizedPosition = v;
				});
			gameObject.StartTween(m_scrollToBottomTween);
		}

		protected override void Deactivate() {
			base.Deactivate();

			// Cancelling here stops the tween from writing to a list that is no longer active.
			m_scrollToBottomTween?.Cancel();
		}
	}

	public class LMChaptersList : ILMChaptersList {
		public LMChaptersList(IAtom<ILMChapter[]> items, IAtom<int> scrollableItemsCount) {
			this.items = items;
			this.scrollableItemsCount = scrollableItemsCount;
		}

		public IAtom<ILMChapter[]> items { get; private set; }
		public IAtom<int> scrollableItemsCount { get; private set; }
	}
}
