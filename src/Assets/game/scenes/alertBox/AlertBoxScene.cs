/*
 * Shows a modal alert with a title, a message and up to two buttons, and uses the ads layout when
 * alertMode is not Default. A button is left out when its text is null or empty.
 */
using System;
using Assets.game.views.alertBox;
using OEPFramework;
using DraneTro.Async;
using UnityEngine;

namespace Assets.game.scenes.alertBox
{
	class AlertBoxScene : SingleViewScene<AlertBoxView, IAlertBoxModel>
	{
		private bool m_cancellable;

		public AlertBoxScene(
			string title, 
			string message, 
			bool cancellable, 
			string positive = null, 
			string negative = null,
			AlertMode alertMode = AlertMode.Default,
			Action<AlertBoxButton> callback = null)
		{
			m_cancellable = cancellable;

			// Any button press sets m_cancellable, so an alert that cannot be cancelled can still
			// be closed or backed out of once a button has been picked. The callback receives the
			// button that was pressed.
			var buttonOnClick = new Action<AlertBoxButton>((button) =>
			{
				m_cancellable = true;
				if (callback != null)
					callback(button);
			});

			SetHeader(new AppSceneBase.HeaderState());
			CreateView((alertMode == AlertMode.Default) ? Defines.UI.AlertBox : Defines.UI.AlertBoxAds, new AlertBoxModel()
			{
				title = Atom.Value(title),
				message = Atom.Value(message),
				onClose = () =>
				{
					if (m_cancellable)
						buttonOnClick(AlertBoxButton.Close);
				},
				positive = (!string.IsNullOrEmpty(positive)) ? new AlertBoxButtonModel()
				{
					text = Atom.Value(positive),
					onClick = () => buttonOnClick(AlertBoxButton.Positive)
				} : null,
				negative = (!string.IsNullOrEmpty(negative)) ? new AlertBoxButtonModel()
				{
					text = Atom.Value(negative),
					onClick = () => buttonOnClick(AlertBoxButton.Negative)
				} : null	
			});
		}

		/// <summary>
		/// Back is ignored until the alert is cancellable.
		/// </summary>
		protected override void OnBack()
		{
			if (m_cancellable)
				base.OnBack();
		}
	}
}
