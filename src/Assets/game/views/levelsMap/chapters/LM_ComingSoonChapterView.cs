/*
 * Placeholder chapter entry whose list size is just its own rect size; LMComingSoonChapter carries
 * only a key.
 */
using UnityEngine;

namespace Assets.game.views.levelsMap.chapters {
	public sealed class LM_ComingSoonChapterView : LM_ChapterView<ILMComingSoonChapter> {
		protected override Vector2 CalcSize(ILMComingSoonChapter model) => rectTransform.rect.size;
	}

	public class LMComingSoonChapter : ILMComingSoonChapter {
		public LMComingSoonChapter(string key) {
			this.key = key;
		}

		public string key { get; private set; }
	}
}
