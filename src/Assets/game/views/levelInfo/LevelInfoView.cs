/*
 * Shows level info: level number, reward text, a row of star requirement sub-views and a play
 * button. LevelInfo keeps its atoms, star models and play callback as given to the constructor.
 * Activate binds star sub-view i to model star i and Deactivate unbinds each sub-view again, while
 * Render only refreshes the two texts.
 */
using DraneTro.Async;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.levelInfo {
	public sealed class LevelInfoView : UIAnimatedView<ILevelInfo> {
		public TMP_Text m_levelNumText;
		public LevelInfoStarView[] m_stars;
		public TMP_Text m_rewardText;
		public Button m_playButton;

		protected override void Awake() {
			base.Awake();

			// The play listener reads model at click time and calls its OnPlay.
			m_playButton.onClick.AddListener(() => model.OnPlay());
		}

		protected override void Activate() {
			base.Activate();
			for (int i = 0; i < m_stars.Length; i++) {
				// Pairing is by index, so the model's stars array needs at least as many entries
				// as m_stars, or indexing throws IndexOutOfRangeException.
				m_stars[i].SetModel(model.stars[i]);
			}
		}

		protected override void Deactivate() {
			base.Deactivate();
			for (int i = 0; i < m_stars.Length; i++) {
				m_stars[i].ResetModel();
			}
		}

		protected override void Render() {
			base.Render();
			m_levelNumText.text = model.levelNum.value;
			m_rewardText.text = model.reward.value;
		}
	}

	public class LevelInfo : ILevelInfo {
		public LevelInfo(IAtom<string> levelNum, ILevelInfoStar[] stars, IAtom<string> reward, IAtom<bool> canDoubleTake, Action onPlay) {
			this.levelNum = levelNum;
			this.stars = stars;
			this.reward = reward;
			this.onPlay = onPlay;
		}
		
		public IAtom<string> levelNum { get; private set; }
		public ILevelInfoStar[] stars { get; private set; }
		public IAtom<string> reward { get; private set; }

		public Action onPlay { get; private set; }

		public void OnPlay() => onPlay.TryInvoke();
	}
}
