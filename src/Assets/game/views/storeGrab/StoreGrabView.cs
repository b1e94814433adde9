/*
 * Animated grab-slot view that shows either a knife image or a currency amount with its icon,
 * depending on whether the model has an item icon. It also shows a title and the select markers.
 * Grab clicks, and select clicks when the button exists, go to the current model.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.storeGrab
{
	public sealed class StoreGrabView : UIAnimatedView<IStoreGrabModel>
	{
		[SerializeField]
		public TMP_Text m_title;

		[SerializeField]
		public Button m_grabButton;

		[Header("Currency")]
		[SerializeField]
		public CanvasGroup m_currencyGroup;
		[SerializeField]
		public ImageSet m_currencyIcon;
		[SerializeField]
		public TMP_Text m_amountText;

		[Header("Knife")]
		[SerializeField]
		public CanvasGroup m_knifeGroup;
		[SerializeField]
		public Image m_knifeImage;

		[Header("Select")]
		[SerializeField]
		public GameObject m_selectRoot, m_selectedRoot;
		[SerializeField]
		public Button m_selectButton;

		[SerializeField]
		public bool m_grabOnSelect;

		public bool grabOnSelect
		{
			get
			{
				return m_grabOnSelect;
			}
		}

		/// <summary>
		/// World position of the grab button, with z dropped by the conversion to Vector2.
		/// </summary>
		public Vector2 grabPoint
		{
			get
			{
				return m_grabButton.transform.position;
			}
		}

		protected override void Awake()
		{
			base.Awake();

			m_grabButton.onClick.AddListener(() => model.OnGrabClick());
			// The select button is optional; without it only grab clicks are wired.
			if (m_selectButton != null)
			{
				m_selectButton.onClick.AddListener(() => model.OnSelectClick());
			}
		}

		protected override void Render()
		{
			m_title.text = model.title.value;
			var itemIcon = model.itemIcon.value;
			// A non-null item icon means knife and null means currency; Unity's null check also
			// counts a destroyed sprite as null.
			var isKnife = itemIcon != null;
			var isCurrency = !isKnife;
			// The hidden group is faded to zero and stops blocking raycasts rather than being
			// deactivated.
			m_currencyGroup.alpha = isCurrency ? 1 : 0;
			m_currencyGroup.blocksRaycasts = isCurrency;
			m_knifeGroup.alpha = isKnife ? 1 : 0;
			m_knifeGroup.blocksRaycasts = isKnife;
			if (isKnife)
			{
				m_knifeImage.sprite = itemIcon;
			}
			else
			{
				m_amountText.text = model.currencyAmount.value;
				m_currencyIcon.SetImage(model.currencyIcon.value);
			}
			var selectType = model.selectType.value;
			// A select type equal to neither CanSelect nor Selected hides both markers.
			m_selectRoot.SetActive(selectType == SelectType.CanSelect);
			m_selectedRoot.SetActive(selectType == SelectType.Selected);
		}
	}
}
