using System;
using UnityEngine;

namespace Assets.game.views
{
	/// <summary>
	/// Shows one of several named images: SetImage activates the entries with that name and
	/// deactivates the others, so an unknown name shows none.
	/// </summary>
	public class ImageSet : MonoBehaviour
	{
		[Serializable]
		public class Image
		{
			public string name;
			public GameObject gameObject;
		}

		[SerializeField]
		public Image[] m_images;

		public void SetImage(string name)
		{
			for (var i = 0; i < m_images.Length; i++)
			{
				var image = m_images[i];
				image.gameObject.SetActive(image.name == name);
			}
		}
	}
}
