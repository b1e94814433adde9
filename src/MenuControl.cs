/*
 * Relays menu UI callbacks. It hands a chosen profile to the character and switches the menu
 * camera between focus and panorama through MainMenuCameraController.
 */
using UnityEngine;

public class MenuControl : MonoBehaviour {


    #region Inspector
	[SerializeField]
	private GetOverIt.MainMenuCameraController mainMenuCamera;
    #endregion



	void OnValidate()
	{
	}

    [NotNull] public CharacterControl m_characterControl;

    public void SetCharacterProfile(CharacterProfile characterProfile)
    {
        m_characterControl.SetProfile (characterProfile);
    }

	#region Callback
	public void SetMainMenuCameraToFocus()
	{
		mainMenuCamera.SetToFocus();
	}

	public void SetMainMenuCameraToPanaram()
	{
		mainMenuCamera.SetToPanarama();
	}
    #endregion
}
