/*
 * Shows a horizontal item collection next to an image, binding the item list from the model on
 * activation and releasing it on deactivation; JoystickModel only stores the items and a grab
 * callback.
 */
using Assets.game.views.collection;
using System;
using UnityEngine;

namespace Assets.game.views.joystick {
	public class JoystickView : UIAnimatedView<IJoystickModel> {
		public CollectionHorizontalItemsView m_items;
		public GameObject m_image;

		/// <summary>
		/// World position of the image, read on each access.
		/// </summary>
		public Vector3 imagePoint => m_image.transform.position;

		protected override void Activate() {
			base.Activate();
			m_items.SetModel(model.items);
		}

		protected override void Deactivate() {
			base.Deactivate();
			m_items.ResetModel();
		}
	}

	public class JoystickModel : IJoystickModel {
		public JoystickModel(ICollectionItems items, Action onGrab) {
			this.items = items;
			this.onGrab = onGrab;
		}

		public ICollectionItems items { get; private set; }

		public Action onGrab { get; private set; }
	}
}
