/*
 * A serializable base for data objects, with start, scene-change and location-change hooks that do
 * nothing unless a subclass overrides them, plus a GUID string and an integer uid.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Linq.Expressions;
using System;
using System.Runtime.InteropServices;


[Serializable]
public class CDataObject : IUIDObject
{
   public virtual void OnStart()
   {
   }
   public virtual void OnSceneChanged()
   {
   }
   public virtual void OnLocationChanged( string _newLocation )
   {
   }

   [SerializeField]
   private string m_szUid;
   private Guid m_guid;
   [SerializeField]
   private int m_iUid;
   public int  uid
   {
       get { return m_iUid; }
       set { m_iUid = value; }
   }

   /// <summary>
   /// Each new instance gets a fresh GUID stored as its string id, while the integer uid stays -1
   /// until the uid setter assigns it.
   /// </summary>
   public CDataObject()
   {
       m_szUid = "";
       m_guid = Guid.Empty;
       m_iUid = -1;
       if(string.IsNullOrEmpty(m_szUid))
       {
         //not set yet
         m_guid = System.Guid.NewGuid();
         m_szUid = m_guid.ToString();
       }
       else
       {
           m_guid = new Guid(m_szUid);
       }
   }

}
