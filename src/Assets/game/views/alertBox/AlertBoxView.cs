/*
 * Shows an alert box with a title, a message and up to two optional buttons, all drawn from a
 * model. Clicks on the close, positive and negative buttons are passed back to the model. Render
 * hides a button row whose button model is null.
 */
using System;
using DraneTro.Async;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Assets.game.views.alertBox
{
	public class AlertBoxView : UIAnimatedView<IAlertBoxModel>
	{
		public Button m_closeButton;

		[Header("Texts")]
		public TMP_Text m_title;
		public TMP_Text m_message;

        [Header("Positive")]
		public GameObject m_positiveRoot;
		public Button m_positioveButton;
		public TMP_Text m_positiveText;

		[Header("Negative")]
		public GameObject m_negativeRoot;
		public Button m_negativeButton;
		public TMP_Text m_negativeText;

		/// <summary>
		/// Listeners are added once here but read the model only when clicked, so they act on
		/// whatever model is current at click time.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			m_closeButton.onClick.AddListener(() => { model.OnClose(); });
			
			m_positioveButton.onClick.AddListener(() => { model.positive.OnClick(); });
			m_negativeButton.onClick.AddListener(() => { model.negative.OnClick(); });
		}

		protected override void Render()
		{
			m_title.text = model.title.value;
            m_message.text = model.message.value;

            // A null button model hides its whole root, so an alert with only positive set shows a
            // single button.
            bool positive = model.positive != null;
			m_positiveRoot.SetActive(positive);
			if (positive)
			{
				m_positiveText.text = model.positive.text.value;
			}

			bool negative = model.negative != null;
			m_negativeRoot.SetActive(negative);
			if (negative)
			{
				m_negativeText.text = model.negative.text.value;
			}
		}
	}

	/// <summary>
	/// Plain settable container: every property stays null until assigned, and the view reads title
	/// and message text from the atoms' current values.
	/// </summary>
	public class AlertBoxModel : IAlertBoxModel
	{
		public IAtom<string> message
		{
			get;
			set;
		}

		public IAlertBoxButtonModel negative
		{
			get;
			set;
		}

		public IAlertBoxButtonModel positive
		{
			get;
			set;
		}

		public IAtom<string> title
		{
			get;
			set;
		}

		public Action onClose
		{
			get;
			set;
		}

		public void OnClose()
		{
			onClose.TryInvoke();
		}
	}

	public class AlertBoxButtonModel : IAlertBoxButtonModel
	{
		public IAtom<string> text
		{
			get;
			set;
		}

		public Action onClick
		{
			get;
			set;
		}

		public void OnClick()
		{
			onClick.TryInvoke();
		}
	}
}
