/*
 * Model and view for one level tile in the collection. The view derives a locked flag from
 * revealed and active, and when locked it greys the background and shows the lock. It shows either
 * a select button or a revealed label. Clicks go through the model's OnSelectClick to its
 * onSelectClick callback.
 */
using DraneTro.Async;
using JetBrains.Annotations;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace Assets.game.views.collection {
	#region Model

	public class CollectionLevelViewModel : ICollectionLevelViewModel {
		public string key { get; set; }

		public void OnSelectClick() {
			onSelectClick.TryInvoke();
		}

		public IAtom<Sprite> preview { get; set; }
		public IAtom<bool> revealed { get; set; }
		public IAtom<bool> active { get; set; }
		public IAtom<bool> isNew { get; set; }
		public IAtom<string> requirement { get; set; }
		public System.Action onSelectClick { get; set; }
	}

	#endregion


	#region View

	public sealed class CollectionLevelView : CollectionItemView<ICollectionLevelViewModel> {
		[UnityEngine.NotNull]
		public ImageSet m_bgImageSet;

		[UnityEngine.NotNull]
		public Image m_previewImage;

		[CanBeNull]
		public TMP_Text m_revealed;

		[Header("Buttons")]
		public Button m_selectButton;

		public GameObject m_newLabel;
		public GameObject m_lockRoot;

		public TMP_Text m_requirementText;

		#region Unity

		protected override void Awake() {
			base.Awake();
			if (m_selectButton) {
				m_selectButton.onClick.AddListener(() => { model.OnSelectClick(); });
			}
		}

		protected override Vector2 CalcSize(ICollectionLevelViewModel model) {
			return rectTransform.rect.size;
		}

		protected override void Render() {
			m_previewImage.sprite = model.preview.value;

			var rarity = "common";

			// A level is locked only when it is neither revealed nor active. Every level uses the
			// "common" background, switched to "common_g" when locked.
			var isLocked = !model.revealed.value && !model.active.value;

			if (isLocked) {
				rarity += "_g";
			}

			if (m_lockRoot) {
				m_lockRoot.SetActive(isLocked);
			}

			if (m_bgImageSet) {
				m_bgImageSet.SetImage(rarity);
			}

			if (m_newLabel) {
				m_newLabel.SetActive(model.isNew.value);
			}

			var revealed = model.revealed.value;
			var active = model.active.value;

			if (m_selectButton) {
				// Revealed but not active shows the select button. The revealed label shows when
				// the level is revealed and either active or lacking a select button, so when both
				// exist they never show at once.
				m_selectButton.gameObject.SetActive(revealed && !active);
			}

			if (m_revealed) {
				m_revealed.gameObject.SetActive(revealed && (active || !m_selectButton));
			}

			if (m_requirementText) {
				// The requirement text appears only for unrevealed levels.
				m_requirementText.text = revealed ? string.Empty : model.requirement.value;
			}
		}

		#endregion
	}

	#endregion
}
