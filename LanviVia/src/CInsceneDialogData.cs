/*
 * Holds the settings of one in-scene dialog text (width, scale, camera, sound and localisation
 * IDs) plus four int-keyed control tables, and flattens those tables into parallel key and value
 * lists for Unity to store. OnBeforeSerialize copies each dictionary into its list pair.
 * OnAfterDeserialize rebuilds the dictionaries from those pairs, then repairs the item tables so
 * m_VisItemCtrlDisT holds exactly the keys of m_VisItemCtrl. The Add and Remove helpers keep that
 * same pairing while editing. The two object classes route Enabled through SetActive once their
 * scene object exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LanviVia;

[Serializable]
public class CInsceneDialogText : CInsceneObjectBaseData, ISerializationCallbackReceiver {

	public int m_iMaxWidth = 300;
	public float m_fScale= 1.0f;
	
	public bool m_bUseBaseCamera= true;
	public Vector2 m_CameraPos= Vector2.zero;

	public CSoundObject m_SfxFile= new CSoundObject();
	
	public int m_iLokaId= -1;
	public int m_iLokaIdPC= -1;
	
	public CSoundObject m_SpeachFile= new CSoundObject();
	public CSoundObject m_SpeachFilePC= new CSoundObject();
	
	[NonSerialized]
	public Dictionary<int,string>	m_EmotionsCtrl= new Dictionary<int, string>();	// <EmotionCtrl, EmoteAnimation>
	
	[SerializeField]
	public Dictionary<int,bool>	m_VisItemCtrl= new Dictionary<int, bool>();	// <UID Scene-Object (must be items), bEnable>
	
	[SerializeField]
	public Dictionary<int,bool>	m_VisItemCtrlDisT= new Dictionary<int, bool>();	// <UID Scene-Object (must be items), bTempEnable>
	
	[SerializeField]
	public Dictionary<int,bool>	m_VisCharCtrl= new Dictionary<int, bool>();
	
	
	// Mono-Behaviour doesn't support dictionary-serialisation -> help by own serializer
	[SerializeField]
	private List<int>				keysEmotion= new List<int>();
	[SerializeField]
	private List<int>				keysVisItem= new List<int>();
	[SerializeField]
	private List<int>				keysVisItemDisT= new List<int>();
	[SerializeField]
	private List<int>				keysVisChar= new List<int>();

	/// <summary>
	/// Each values list is index-aligned with its keys list, so entry i of a values list belongs to
	/// entry i of the matching keys list.
	/// </summary>
	[SerializeField]
	private List<string>			valuesEmotion= new List<string>();
	[SerializeField]
	private List<bool>				valuesVisItem= new List<bool>();
	[SerializeField]
	private List<bool>				valuesVisItemDisT= new List<bool>();
	[SerializeField]
	private List<bool>				valuesVisChar= new List<bool>();

	
	/// <summary>
	/// Unity calls this before writing the object. Each list pair is cleared first so entries from
	/// an earlier save cannot survive, then refilled in one pass over the dictionary, which keeps
	/// keys and values at matching indexes.
	/// </summary>
	public void OnBeforeSerialize()
    {
        keysEmotion.Clear();
		valuesEmotion.Clear();
        foreach( KeyValuePair<int, string> kvp in m_EmotionsCtrl ) {
            keysEmotion.Add( kvp.Key );
            valuesEmotion.Add( kvp.Value );
        }

		keysVisItem.Clear();
        valuesVisItem.Clear();
        foreach( KeyValuePair<int, bool> kvp in m_VisItemCtrl ) {
            keysVisItem.	Add( kvp.Key );
            valuesVisItem.	Add( kvp.Value );
        }

		keysVisItemDisT.Clear();
        valuesVisItemDisT.Clear();
        foreach( KeyValuePair<int, bool> kvp in m_VisItemCtrlDisT ) {
            keysVisItemDisT.Add( kvp.Key );
            valuesVisItemDisT.Add( kvp.Value );
        }

		keysVisChar.Clear();
        valuesVisChar.Clear();
        foreach( KeyValuePair<int, bool> kvp in m_VisCharCtrl ) {
            keysVisChar.Add( kvp.Key );
            valuesVisChar.Add( kvp.Value );
        }
    }
	
	/// <summary>
	/// Unity calls this after reading the lists; the dictionaries are cleared first because they
	/// may still hold contents from construction or an earlier load.
	/// </summary>
	public void OnAfterDeserialize()
    {
        m_EmotionsCtrl.Clear();
		m_VisItemCtrl.Clear();
		m_VisItemCtrlDisT.Clear();
		m_VisCharCtrl.Clear();
        
		// If the counts differ, keys cannot be matched to values by index, so loading stops with
		// an exception; all four checks run before any dictionary is filled.
		if( keysEmotion.Count != valuesEmotion.Count )
            throw new System.Exception(string.Format("there are {0} keys and {1} values after deserialization. Make sure that both key and value types are serializable.", keysEmotion.Count, valuesEmotion.Count));

		if( keysVisItem.Count != valuesVisItem.Count )
            throw new System.Exception(string.Format("there are {0} keys and {1} values after deserialization. Make sure that both key and value types are serializable.", keysVisItem.Count, valuesVisItem.Count));
		
		if( keysVisItemDisT.Count != valuesVisItemDisT.Count )
            throw new System.Exception(string.Format("there are {0} keys and {1} values after deserialization. Make sure that both key and value types are serializable.", keysVisItemDisT.Count, valuesVisItemDisT.Count));
		
		if( keysVisChar.Count != valuesVisChar.Count )
            throw new System.Exception(string.Format("there are {0} keys and {1} values after deserialization. Make sure that both key and value types are serializable.", keysVisChar.Count, valuesVisChar.Count));
		

        // Dictionary.Add throws if a keys list contains the same key twice.
        for( int i = 0; i < keysEmotion.Count; i++ )
            m_EmotionsCtrl.Add(keysEmotion[i], valuesEmotion[i]);
			
		for( int i = 0; i < keysVisItem.Count; i++ )
            m_VisItemCtrl.Add(keysVisItem[i], valuesVisItem[i]);

		for( int i = 0; i < keysVisItemDisT.Count; i++ )
            m_VisItemCtrlDisT.Add(keysVisItemDisT[i], valuesVisItemDisT[i]);

		// Migration-Check: Check if Item-List and Item-Dirty-Hide-List are complete
		foreach( KeyValuePair<int, bool>	kv in m_VisItemCtrl )
		{
			if( m_VisItemCtrlDisT.ContainsKey(kv.Key) == false ) {
				m_VisItemCtrlDisT.Add( kv.Key, true );
			}
		}

		// Migration-Check: Check if Item-Dirty-Hide-List contains entries which doesn't exist any more
		List<int>	vRemoveIDs= new List<int>();
		foreach( KeyValuePair<int, bool>	kv in m_VisItemCtrlDisT )
		{
			if( m_VisItemCtrl.ContainsKey(kv.Key) == false ) {
				vRemoveIDs.Add( kv.Key );
			}
		}
		foreach( int iRemove in vRemoveIDs )
			m_VisItemCtrlDisT.Remove( iRemove );

		for( int i = 0; i < keysVisChar.Count; i++ )
            m_VisCharCtrl.Add(keysVisChar[i], valuesVisChar[i]);
    }
	
	
// ----------------------------------------------------------------------------

	public void AddEmotionController(CInsceneCharackterObject _charObj){
		if (_charObj==null) return;
		if (m_EmotionsCtrl.ContainsKey(_charObj.uid)) return;
		// A new controller starts with an empty animation string; null characters and uids already
		// present are ignored.
		m_EmotionsCtrl.Add (_charObj.uid, "");
	}
	
	public void RemoveEmotionController(int _uid){
		if (!m_EmotionsCtrl.ContainsKey(_uid)) return;
		m_EmotionsCtrl.Remove (_uid);
	}
	
// ----------------------------------------------------------------------------

	public void AddVisCharController(CInsceneCharackterObject _charObj)
	{
		if(_charObj==null) return;
		if(m_VisCharCtrl.ContainsKey(_charObj.uid)) return;
		m_VisCharCtrl.Add(_charObj.uid, true);
	}
	
	public void RemoveVisCharController(int _uid)
	{
		if(!m_VisCharCtrl.ContainsKey(_uid)) return;
		m_VisCharCtrl.Remove(_uid);
	}
	
// ----------------------------------------------------------------------------

	public void AddVisItemController(CSceneObject<UnityEngine.Object> _itemObj)
	{
		if(_itemObj==null) return;
		if(m_VisItemCtrl.ContainsKey(_itemObj.uid)) return;
		// The uid goes into both item tables together so their keys stay paired; a uid already
		// present leaves both tables unchanged.
		m_VisItemCtrl.Add(_itemObj.uid, true);
		m_VisItemCtrlDisT.Add(_itemObj.uid, true);
	}
	
	public void RemoveVisItemController(int _uid)
	{
		if(!m_VisItemCtrl.ContainsKey(_uid)) return;
		m_VisItemCtrl.Remove(_uid);
		// Removing from both tables keeps m_VisItemCtrlDisT free of keys that m_VisItemCtrl lacks.
		m_VisItemCtrlDisT.Remove(_uid);
	}
}

[Serializable]
public class CInsceneDialogObject : CBaseInsceneObject<CInsceneDialog> {
	public override bool Enabled { get {
			return base.Enabled;
		
		}

		set {
			
			// Once the scene object exists, the flag is stored and the GameObject is switched on
			// or off here without calling the base setter; before that the base setter handles it.
			if(Object!=null) {
				m_bEnabled=value;
				Object.SetActive(value);
				return;
			}
			base.Enabled=value;
		}
	}

}

[Serializable]

public class CInsceneChar: CInsceneObjectBaseData {
	
	public float m_fScaleFactor= 1.0f;
}

[Serializable]
public class CInsceneCharackterObject : CBaseInsceneObject<CInsceneCharacter> {
	
	public override bool Enabled { get {
			
			return base.Enabled;
		
		}
		

		set {
			
			// Same rule as in CInsceneDialogObject.Enabled: with an object present, the flag and
			// SetActive are applied here and the base setter is skipped.
			if(Object!=null) {
				m_bEnabled=value;
				Object.SetActive(value);
				return;
			}
			base.Enabled=value;
		}
	}
}
