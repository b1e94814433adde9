/*
 * In LateUpdate, scrolls the texture offset of the material at materialIndex by uvAnimationRate
 * units per second.
 */
using UnityEngine;

public class ScrollBehaviour : MonoBehaviour
{
	public int materialIndex = 0;
	public Vector2 uvAnimationRate = new Vector2( 1.0f, 0.0f );
	public string textureName = "_MainTex";

	Vector2 uvOffset = Vector2.zero;

	void LateUpdate() 
	{
		// The offset keeps growing while the renderer is disabled, so scrolling picks up from the
		// advanced position when it is enabled again.
		uvOffset += ( uvAnimationRate * Time.deltaTime );
		if( GetComponent<Renderer>().enabled )
		{
			GetComponent<Renderer>().materials[ materialIndex ].SetTextureOffset( textureName, uvOffset );
		}
	}
}
