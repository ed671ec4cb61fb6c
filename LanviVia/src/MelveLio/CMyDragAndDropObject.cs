/*
 * Holds a drag-and-drop payload in one shared ScriptableObject. Both CreateDragObject overloads
 * create sInstance on first use, throw if creation fails, then store the given reference and clear
 * the other, so after any create call at most one of DragRef and DragInsceneRef is set. Every call
 * returns the same instance, so a reference kept from an earlier drag shows the newest payload.
 */
using UnityEngine;
using LanviVia;


namespace MelveLio
{
  public class CMyDragAndDropObject : ScriptableObject
  {
    public CDataObject DragRef= null;
    public CInsceneObjectBaseData DragInsceneRef = null;

    public static CMyDragAndDropObject sInstance = null;
    
    public static CMyDragAndDropObject CreateDragObject(CDataObject _obj)
    {
      if(CMyDragAndDropObject.sInstance == null)
      {
        CMyDragAndDropObject.sInstance = ScriptableObject.CreateInstance(typeof(CMyDragAndDropObject)) as CMyDragAndDropObject;
      }
      
      if(CMyDragAndDropObject.sInstance == null)
      {
        throw new System.Exception("Creation of CMyDragAndDropObject failed!");
      }

      CMyDragAndDropObject.sInstance.DragRef        = _obj;
      CMyDragAndDropObject.sInstance.DragInsceneRef = null;

      return (CMyDragAndDropObject.sInstance);
    }

    public static CMyDragAndDropObject CreateDragObject(CInsceneObjectBaseData _obj)
    {
      if(CMyDragAndDropObject.sInstance == null)
      {
        CMyDragAndDropObject.sInstance = ScriptableObject.CreateInstance(typeof(CMyDragAndDropObject)) as CMyDragAndDropObject;
      }
      
      if(CMyDragAndDropObject.sInstance == null)
      {
        throw new System.Exception("Creation of CMyDragAndDropObject failed!");
      }
      
      CMyDragAndDropObject.sInstance.DragRef        = null;
      CMyDragAndDropObject.sInstance.DragInsceneRef = _obj;
      
      return (CMyDragAndDropObject.sInstance);
    }

    /// <summary>
    /// Private, so code outside the class cannot use new; instances come from
    /// ScriptableObject.CreateInstance.
    /// </summary>
    private CMyDragAndDropObject()
    {
    }

    public void OnDestroy()
    {
    }
  }
}
