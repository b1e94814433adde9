/*
 * Renders one star requirement: a row of star images, locked and unlocked roots, and a reward text
 * that only the locked state shows. LevelInfoStar just holds the three atoms it is given.
 */
using DraneTro.Async;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.levelInfo {
	public sealed class LevelInfoStarView : UIView<ILevelInfoStar> {
		public ImageSet[] m_stars;
		public GameObject m_lockedRoot;
		public GameObject m_unlockedRoot;
		public TMP_Text m_rewardText;

		protected override void Render() {
			base.Render();
			var star = model.star.value;
			for (int i = 0; i < m_stars.Length; i++) {
				// Image i is lit when the star count exceeds i: with a count of 2 and three
				// images, indexes 0 and 1 get "normal" and index 2 gets "disabled"; a count of 0
				// or less disables all.
				m_stars[i].SetImage(star > i ? "normal" : "disabled");
			}

			var unlocked = model.unlocked.value;

			m_unlockedRoot.SetActive(unlocked);
			m_lockedRoot.SetActive(!unlocked);
			// Once unlocked the reward text is cleared instead of hidden.
			m_rewardText.text = unlocked ? string.Empty : model.reward.value;
		}
	}

	public class LevelInfoStar : ILevelInfoStar {
		public LevelInfoStar(IAtom<int> star, IAtom<bool> unlocked, IAtom<string> reward) {
			this.star = star;
			this.unlocked = unlocked;
			this.reward = reward;
		}

		public IAtom<int> star { get; private set; }
		public IAtom<bool> unlocked { get; private set; }
		public IAtom<string> reward { get; private set; }
	}
}
