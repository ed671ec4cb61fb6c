/*
 * A scene character built from images that are grouped into named emotions; only the current
 * emotion's images are visible. Unity cannot serialize the emotion dictionary, so it is flattened
 * into parallel key and value lists before serialization and rebuilt from them afterwards. Setting
 * alignment, size or scale factor calls Recalc, which pushes size and alignment to every image.
 * Recalc also flips the object horizontally for right alignment and swaps the paired base and
 * mirrored images. The component also runs in edit mode.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode()] 
public class CInsceneCharacter : CInsceneObject , ISerializationCallbackReceiver
{
	public static string s_szDefaultEmotionName = "default";

	// serialized
	[System.Serializable]
	public class EmotionImages
	{
		public List<CInsceneImage> m_EmotionImages = new List<CInsceneImage>() ;
	}
	/// <summary>
	/// Remembered so that SetActive(true) restores the emotion last shown.
	/// </summary>
	private string m_szCurEmotion = s_szDefaultEmotionName ;
	private float m_fScaleFactor = 1.0f ;

	public List<CInsceneImage> m_Images = new List<CInsceneImage> () ;
	
	[System.Serializable]
	public class MirrorObjects
	{
		public CInsceneImage m_BaseImage ;
		public CInsceneImage m_MirroredImage ;
	}
	public List<MirrorObjects> m_MirrorObjects = new List<MirrorObjects> () ;

	[SerializeField] private List<string> keys = new List<string> ();
	[SerializeField] private List<EmotionImages> values = new List<EmotionImages> ();
	[System.NonSerialized]
	public Dictionary<string, EmotionImages> m_Emotions = new Dictionary<string, EmotionImages> () ;
	
	public void OnBeforeSerialize()
	{
		keys.Clear();
		values.Clear();		
		foreach (var pair in m_Emotions)
		{
			keys.Add(pair.Key);
			values.Add(pair.Value);
		}
	}
	
	public void OnAfterDeserialize()
	{
		m_Emotions.Clear();		
		// Lists of different lengths throw here, and a repeated key makes Dictionary.Add throw in
		// the loop below.
		if (keys.Count != values.Count)
			throw new System.Exception(string.Format("there are {0} keys and {1} values after deserialization. Make sure that both key and value types are serializable.", keys.Count, values.Count));
	
		for (int i = 0; i < keys.Count; i++)
		{
			m_Emotions.Add (keys[i], values [i]) ;
		}
	}

	public override EAlignV AlignV { 
		get { return base.AlignV; } 
		set 
		{ 
			base.AlignV = value ;
			Recalc () ;
		} 
	}
	public override EAlignH AlignH { 
		get { return base.AlignH;} 
		set 
		{ 
			base.AlignH = value ;
			Recalc () ;
		} 
	}
	
	public override	Vector2 Size { 
		get { return base.Size; } 
		set 
		{ 
			base.Size = value;
			Recalc () ;
		}
	}
	
	public float ScaleFactor
	{
		set
		{
			m_fScaleFactor = value ;
			Recalc () ;
		}
		get
		{
			return m_fScaleFactor ;
		}
	}
	public void Recalc()
	{		
		foreach( CInsceneImage obj in m_Images )
		{
			obj.Size = Size;
			obj.AlignH = AlignH;
			obj.AlignV = AlignV;
		}
		// A negative x scale mirrors the character; a scale factor of 2 gives (-2, 2, 2) when
		// aligned right and (2, 2, 2) otherwise.
		if( AlignH == EAlignH.Right )
		{
			gameObject.transform.localScale = new Vector3( -1.0f, 1.0f, 1.0f )*m_fScaleFactor;
		}
		else
		{
			gameObject.transform.localScale = Vector3.one*m_fScaleFactor;
		}
		HandleMirrorDisplay () ;
	}
	/// <summary>
	/// A pair is swapped only when its currently active image is the wrong one for the alignment. A
	/// pair whose two images are both hidden therefore stays hidden. Pairs with a null image are
	/// skipped.
	/// </summary>
	private void HandleMirrorDisplay()
	{
		bool bMirror = AlignH == EAlignH.Right ;
		foreach( MirrorObjects mirror in m_MirrorObjects )
		{
			if( mirror.m_BaseImage != null && mirror.m_MirroredImage != null )
			{
				if( bMirror )
				{
					if( mirror.m_BaseImage.IsActive () )
					{
						mirror.m_BaseImage.SetActive (false) ;
						mirror.m_MirroredImage.SetActive (true) ;
					}
				}
				else
				{
					if( mirror.m_MirroredImage.IsActive () )
					{
						mirror.m_BaseImage.SetActive( true ) ;
						mirror.m_MirroredImage.SetActive (false) ;
					}
				}
			}
		}
	}
		
	public override void Start ()
	{
		base.Start () ;
		gameObject.SetActiveRecursively (true) ;
	}
	/// <summary>
	/// The GameObject and its children are always switched on; visibility is handled image by
	/// image. Hiding deactivates every image but keeps the current emotion for a later show.
	/// </summary>
	public override void SetActive (bool bActive)
	{
		gameObject.SetActiveRecursively (true) ;
		if (bActive) 
		{
			ShowEmotion( m_szCurEmotion ) ;
		}
		else 
		{
			HideAllImages() ;
		}
	}
	void HideAllImages()
	{
		foreach( CInsceneImage obj in m_Images )
		{
			obj.SetActive( false ) ;
		}
	}


	public bool HasEmotion( string _szEmotion )
	{
		return m_Emotions.ContainsKey( _szEmotion ) ;
	}
	public List<string> GetEmotions()
	{
		return new List<string>( m_Emotions.Keys ) ;
	}
	/// <summary>
	/// An unknown name falls back to "default"; if that is missing too, nothing changes. Every
	/// image is hidden before the emotion's images are shown. The mirror pairs are then re-checked
	/// so they follow the current alignment.
	/// </summary>
	public void ShowEmotion( string _szEmotion )
	{
		if( !HasEmotion( _szEmotion ) )
		{
			_szEmotion = s_szDefaultEmotionName ;
		}
		if( HasEmotion( _szEmotion ) )
		{
			m_szCurEmotion = _szEmotion ;
			HideAllImages() ;
			EmotionImages images = m_Emotions[ _szEmotion ] ;
			foreach( CInsceneImage obj in images.m_EmotionImages )
			{
				obj.SetActive( true ) ;
			}
			HandleMirrorDisplay() ;
		}
	}
}
