/*
 * Model and view for one knife tile in the collection. The model carries reactive state, price,
 * rarity, sprite and requirement, plus a tap callback. On each Render the view maps the current
 * KnifeState onto its texts, background image, lock overlay, button and optional state roots.
 * Button taps go to the model's onTap.
 */
using System;
using DraneTro.Async;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace Assets.game.views.collection {
	#region Model

	public class CollectionKnifeViewModel : ICollectionKnifeViewModel {
		public CollectionKnifeViewModel(string key, IAtom<KnifeState> state, IAtom<string> price, IAtom<string> rarity,
				IAtom<Sprite> sprite, IAtom<string> requirement, Action onTap) {
			this.key = key;
			this.state = state;
			this.price = price;
			this.rarity = rarity;
			this.sprite = sprite;
			this.requirement = requirement;
			this.onTap = onTap;
		}

		public string key { get; private set; }
		public IAtom<KnifeState> state { get; private set; }
		public IAtom<string> price { get; private set; }
		public IAtom<string> rarity { get; private set; }
		public IAtom<Sprite> sprite { get; private set; }
		public IAtom<string> requirement { get; private set; }
		public Action onTap { get; private set; }
	}

	#endregion


	#region View

	public sealed class CollectionKnifeView : CollectionItemView<ICollectionKnifeViewModel> {
		#region Public API

		public Vector2 size {
			get { return rectTransform.sizeDelta; }
		}

		#endregion

		[Header("Images")]
		public Image m_image;
		public ImageSet m_bgImageSet;

		[Header("Buttons")]
		public Button m_button;

		[Header("Texts")]
		public TMP_Text m_price;
		public TMP_Text m_adsPrice;
		public TMP_Text m_requirementText;

		[Header("Roots")]
		public GameObject m_activeRoot;
		public GameObject m_revealedRoot;
		public GameObject m_buyRoot;
		public GameObject m_adsBuyRoot;
		public GameObject m_requirementRoot;
		public GameObject m_lockRoot;


		protected override void Awake() {
			base.Awake();
			// The listener reads model at click time, so a tile rebound to another knife fires the
			// new knife's callback.
			m_button.onClick.AddListener(() => {
				model.onTap.TryInvoke();
			});
		}

		protected override Vector2 CalcSize(ICollectionKnifeViewModel model) {
			return rectTransform.rect.size;
		}


		protected override void Render() {
			base.Render();

			m_image.sprite = model.sprite.value;

			string rarity = model.rarity.value;
			var state = model.state.value;

			// The three Locked states share the greyed background and lock overlay. For example,
			// state LockedBuy with rarity "rare" selects image "rare_g", shows the price in
			// m_price and leaves m_adsPrice empty.
			var isLocked = state == KnifeState.LockedBuy || state == KnifeState.LockedAdsBuy ||
					state == KnifeState.LockedRequirement;


			if (isLocked) {
				rarity += "_g";
			}

			m_lockRoot.SetActive(isLocked);
			if (m_bgImageSet) m_bgImageSet.SetImage(rarity);
			m_price.text = state == KnifeState.LockedBuy ? model.price.value : string.Empty;
			m_adsPrice.text = state == KnifeState.LockedAdsBuy ? model.price.value : string.Empty;
			// Only Revealed and the two purchasable locked states accept taps; Active and
			// LockedRequirement leave the button disabled.
			m_button.interactable = state == KnifeState.Revealed || state == KnifeState.LockedBuy ||
					state == KnifeState.LockedAdsBuy;

			// Each root is optional, so it is checked before use; since every root matches a
			// different state, at most one is on at a time.
			if (m_activeRoot) {
				m_activeRoot.SetActive(state == KnifeState.Active);
			}

			if (m_revealedRoot) {
				m_revealedRoot.SetActive(state == KnifeState.Revealed);
			}

			if (m_buyRoot) {
				m_buyRoot.SetActive(state == KnifeState.LockedBuy);
			}

			if (m_adsBuyRoot) {
				m_adsBuyRoot.SetActive(state == KnifeState.LockedAdsBuy);
			}

			if (m_requirementRoot) {
				m_requirementRoot.SetActive(state == KnifeState.LockedRequirement);
			}

			if (m_requirementText) {
				m_requirementText.text = state == KnifeState.LockedRequirement ? model.requirement.value : string.Empty;
			}
		}
	}

	#endregion
}
