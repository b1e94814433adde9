/*
 * Model and view for one currency entry in the collection. The model holds a key plus a reactive
 * amount and type. The view prints the amount and turns on the gold or ticket icon to match the
 * type.
 */
using DraneTro.Async;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace Assets.game.views.collection {
	#region Model

	public class CollectionCurrencyViewModel : ICollectionCurrencyViewModel {
		public string key { get; set; }
		public IAtom<int> amount { get; set; }
		public IAtom<string> type { get; set; }
	}

	#endregion


	#region View

	public sealed class CollectionCurrencyView : CollectionItemView<ICollectionCurrencyViewModel> {
		[Header("Texts")]
		public TMP_Text m_amount;

		public GameObject m_gold;
		public GameObject m_ticket;

		public Button m_button;


		protected override Vector2 CalcSize(ICollectionCurrencyViewModel model) {
			return rectTransform.rect.size;
		}


		protected override void Render() {
			base.Render();
			m_amount.text = model.amount.value.ToString();
			// A type other than "gold" or "ticket" leaves both icons hidden.
			m_gold.SetActive(model.type.value == "gold");
			m_ticket.SetActive(model.type.value == "ticket");
		}
	}

	#endregion
}
