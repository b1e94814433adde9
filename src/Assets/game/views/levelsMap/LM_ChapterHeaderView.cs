/*
 * Displays a chapter's number and name from two string atoms on each render; LMChapterHeader only
 * stores those atoms as passed to its constructor.
 */
using DraneTro.Async;
using TMPro;

namespace Assets.game.views.levelsMap {
	public sealed class LM_ChapterHeaderView : UIView<ILMChapterHeader> {
		public TMP_Text m_numText;
		public TMP_Text m_nameText;

		protected override void Render() {
			base.Render();
			m_numText.text = model.num.value;
			m_nameText.text = model.name.value;
		}
	}

	public class LMChapterHeader : ILMChapterHeader {
		public LMChapterHeader(IAtom<string> num, IAtom<string> name) {
			this.num = num;
			this.name = name;
		}

		public IAtom<string> num { get; private set; }
		public IAtom<string> name { get; private set; }
	}
}
