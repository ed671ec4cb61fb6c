/*
 * Keeps one registry of data objects, keyed by unique IDs, that every data handler in the scene
 * shares. RebuildData must run first: it replaces the registry with an empty allocator, collects
 * the scene's handlers and calls each one's DoAfterSerialize. Handlers then register and release
 * their objects through AddObject and RemoveObject. The static lookups read only this shared
 * state, so they return null until a rebuild has filled it.
 */
using UnityEngine;
using System;


[ExecuteInEditMode]
public abstract class CBaseDataHandler : MonoBehaviour, ISerializationCallbackReceiver
{
    private bool                m_bLoaded;
    public    bool              IsLoaded                { get { return m_bLoaded; } }

    /// <summary>
    /// Static, so every handler writes into the same allocator; NumDataObject counts objects from
    /// all handlers, not just this one.
    /// </summary>
    private static CUIDAllocator<CDataObject>    sm_IDAllocator = new CUIDAllocator<CDataObject>(); 
    
    /// <summary>
    /// Starts empty, so GetDataHandler and NumHandlers give null and 0 until RebuildData has run.
    /// </summary>
    private static CBaseDataHandler[]             sm_DataHandlers = new CBaseDataHandler[0];
	

    
    public static void                          RebuildData()
    {
        // The old allocator is dropped before the handlers re-register, so objects from an earlier
        // build no longer resolve.
        sm_IDAllocator = new CUIDAllocator<CDataObject>();
		
		sm_DataHandlers = UnityEngine.Object.FindObjectsOfType(typeof(CBaseDataHandler)) as CBaseDataHandler[];
        foreach (CBaseDataHandler handler in sm_DataHandlers)
        {
            handler.DoAfterSerialize();
        }
        
        
        CDralaviaDebug.LogError("REBUILDED DATA (Num Handlers: " + sm_DataHandlers.Length + " )");
    }
    
    public static int                           NumHandlers     { get { return sm_DataHandlers.Length; } }

    
    public static CDataObject                   GetDataObjectByUIDOrNull( int _uid )
    {
        return sm_IDAllocator.GetObjectByUIDOrNull( _uid );
    }

    public static T                             GetDataObjectByUIDOrNull<T>( int _uid ) where T : CDataObject
    {
        // Returns null both when the UID is not registered and when the object is not a T.
        CDataObject obj = GetDataObjectByUIDOrNull( _uid );
        if( obj != null )
        {
            T typeObj = obj as T;
            if( typeObj != null )
            {
                return typeObj;
            }
        }
        
        return null;
    }
	
	public static T GetDataHandler<T>() where T : CBaseDataHandler {
		// Searches in the order the last rebuild found the handlers and returns the first one that
		// is a T, including subclasses.
		foreach(CBaseDataHandler handler in sm_DataHandlers){
			T handlerT = handler as T;
			if(handlerT != null){
				return handlerT;
			}
		}
		return null;
	}

    public int                                  NumDataObject   { get { return sm_IDAllocator.NumRegisteredObjects; } }


    //---------------
    // events
    //---------------
    private void OnDestroy()
    {
    }

    private void Start()
    {
        // Set only in Start, so it stays false while the handler runs in edit mode without
        // entering play.
        m_bLoaded = true;
    }

    public void OnAfterDeserialize()
    {
    }

    public void OnBeforeSerialize()
    {
    }


    public virtual void OnStart()
    {

    }

    public virtual void OnSceneChanged()
    {

    }

    public virtual void OnLocationChanged( string _newLocation )
    {

    }

    public abstract void DoAfterSerialize();

	
    public void AddObject( CDataObject _object )
    {
        sm_IDAllocator.AllocateAndRegisterUID( _object );
    }
	
    public void RemoveObject( CDataObject _object )
    {
        sm_IDAllocator.FreeUID( _object );
    }
}
