/*
 * Store entry view that copies the amount and price atom values into its text fields on each
 * render and sends buy clicks to its current model.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.store
{
	public sealed class StoreItemView : UIView<IStoreItemModel>
	{
		[SerializeField]
		public TMP_Text m_amount;
		[SerializeField]
		public TMP_Text m_price;
		[SerializeField]
		public Button m_buyButton;

		protected override void Awake()
		{
			base.Awake();

			// Wired once, and the lambda reads model when clicked rather than when added.
			m_buyButton.onClick.AddListener(() => model.OnBuyClick());
		}

		protected override void Render()
		{
			m_amount.text = model.amount.value;
			m_price.text = model.price.value;
		}
	}
}
