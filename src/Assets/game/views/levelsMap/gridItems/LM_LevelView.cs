/*
 * Grid cell for one level: number and time texts, star images, a background and a lock mark, with
 * a button that forwards clicks to the model. LMLevel stores the key, atoms and click callback
 * given to its constructor.
 */
using DraneTro.Async;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.levelsMap.gridItems {
	public sealed class LM_LevelView : LM_ItemView<ILMLevel> {
		public TMP_Text m_numText;
		public TMP_Text m_timeText;
		public ImageSet[] m_stars;
		public ImageSet m_background;
		public GameObject m_lock;
		public Button m_button;

		protected override void Awake() {
			base.Awake();
			// The listener reads model at click time and calls its OnClick.
			m_button.onClick.AddListener(() => model.OnClick());
		}

		/// <summary>
		/// Size is the prefab's own rect size, whatever the model.
		/// </summary>
		public override Vector2 CalcSize(ILMLevel model) => rectTransform.rect.size;

		protected override void Render() {
			base.Render();
			m_numText.text = model.num.value;
			m_timeText.text = model.time.value;
			var locked = !model.unlocked.value;
			var starCount = model.stars.value;
			for (int i = 0; i < m_stars.Length; i++) {
				// Locked levels show "locked" on every star; otherwise image i is lit when i + 1 ≤
				// starCount, so 2 stars over three images gives normal, normal, disabled.
				m_stars[i].SetImage(locked ? "locked" : (i + 1 <= starCount) ? "normal" : "disabled");
			}
			m_background.SetImage(locked ? "locked" : "normal");
			m_lock.SetActive(locked);
		}
	}

	public class LMLevel : ILMLevel {
		public LMLevel(string key, IAtom<string> num, IAtom<string> time, IAtom<bool> unlocked, IAtom<int> stars, System.Action onClick) {
			this.key = key;
			this.num = num;
			this.time = time;
			this.unlocked = unlocked;
			this.stars = stars;
			this.onClick = onClick;
		}

		public string key { get; private set; }
		public IAtom<string> num { get; private set; }
		public IAtom<string> time { get; private set; }
		public IAtom<bool> unlocked { get; private set; }
		public IAtom<int> stars { get; private set; }

		public System.Action onClick { get; private set; }
		public void OnClick() => onClick.TryInvoke();
	}
}
