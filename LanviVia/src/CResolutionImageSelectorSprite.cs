using UnityEngine;

/// <summary>
/// This script will determine the resolution of the set target and disable all other objects.
/// </summary>
[AddComponentMenu("Helper/ResolutionImageSelectorSprite")]
public class CResolutionImageSelectorSprite : MonoBehaviour
{
	/// <summary>
	/// Gets or sets the images references to the images that may be chosen depending on its resolution relation.
	/// </summary>
	/// <value>
	/// The images.
	/// </value>
	public SpriteRenderer[] m_Images;
		
	/// <summary>
	/// The m_f base height.
	/// </summary>
	public float m_fBaseHeight = 1152f;
		
	/// <summary>
	/// Awake this instance.
	/// </summary>
	public void Awake()
	{
		// Picks the sprite whose ratio is closest to the screen ratio, turns all others off, and
		// scales the chosen one to fit.
		if(m_Images == null)
			return;
			
		SpriteRenderer targetImage = null;
			
		// if optimal size is not found directly, find backup variant
		float fAspectRelationDifference = float.MaxValue;
		float fAspectRelationImage;
			
		// Example: a 2048x1536 screen gives a ratio of about 1.333.
		float fAspectRatio = Screen.width / (float)Screen.height;
		float fAspectRatioDifference;
		foreach(SpriteRenderer go in m_Images)
		{
			if(go != null)
			{
				go.gameObject.transform.localScale = Vector3.one;
				go.gameObject.SetActive(false);
				Vector2 vNativeSize = new Vector2(go.sprite.textureRect.width, go.sprite.textureRect.height);
				fAspectRelationImage = (vNativeSize.x / vNativeSize.y);
				fAspectRatioDifference = Mathf.Abs(fAspectRatio - fAspectRelationImage);
					
				Debug.LogError("Image Size of : " + go.gameObject.name + " is: " + vNativeSize);
					
				// The comparison is strict, so on a tie the earlier array entry wins.
				if(fAspectRatioDifference < fAspectRelationDifference)
				{
					targetImage = go;
					fAspectRelationDifference = fAspectRatioDifference;
				}
			}
		}
			
		if(targetImage != null)
		{
			Vector2 vNativeSize = new Vector2(targetImage.sprite.textureRect.width, targetImage.sprite.textureRect.height);
				
			//scale image to base height and keep ratio 
			float fScaleFactor = (m_fBaseHeight / vNativeSize.y);
			float fScaledWidth = vNativeSize.x * fScaleFactor;
			float fNewImageScale = fScaleFactor;
				
			// scale down until width fits full screen
			if(fScaledWidth > m_fBaseHeight * fAspectRatio)
				fNewImageScale *= (m_fBaseHeight * fAspectRatio) / fScaledWidth;
				
			targetImage.transform.localScale = new Vector3(
				fNewImageScale,
				fNewImageScale,
				fNewImageScale);
			targetImage.gameObject.SetActive(true);
		}
	}
}
