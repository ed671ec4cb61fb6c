/*
 * Base for quest tasks. A task's finished state lives only in memory: StartTask clears it, and
 * TraceFinished sets it and then reports it through IsFinished. Subclasses override these to set
 * their own finish condition and read their parent quest through ParentQuest.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq.Expressions;
using System;

[Serializable]
///<summary>
///Basic Class for all Tasks/Conditions that have to be fulfilled to progress in the Quest
///</summary>
public class CQuestTaskBase: CDataObject
{
   /// <summary>
   /// Not serialized, so after loading it has its default value of false until StartTask or
   /// TraceFinished sets it.
   /// </summary>
   [NonSerialized]
   protected bool m_bFinished = false;

   [NonSerialized]
   protected CQuestData m_ParentQuest;
   public CQuestData ParentQuest { get { return m_ParentQuest; } set { m_ParentQuest = value; } }

   public override void OnSceneChanged()
   {
      base.OnSceneChanged();
   }
   public override void OnLocationChanged( string _newLocation )
   {
       base.OnLocationChanged( _newLocation );
   }

    public virtual void OnFinishTask()
    {

    }
    /// <summary>
    /// The base condition finishes at the first check, so a task that does not override this
    /// completes as soon as it is traced.
    /// </summary>
    public virtual bool TraceFinished()
    {
        m_bFinished = true;
        return IsFinished;
    }
    public virtual void StartTask() 
    {
        m_bFinished = false;
    }
    public virtual bool IsFinished 
    {
        get { return m_bFinished; }
    }
    public virtual void OnUpdateTask( float _fElapsedTime ) 
    {
    }

    ///<summary>
    ///Notify this task that it was excecuted
    ///</summary>
    public virtual void NotifyHit()
    {

    }
    /// <summary>
    /// Scans every type in every loaded assembly. IsSubclassOf leaves out CQuestTaskBase itself but
    /// includes indirect subclasses, such as a subclass of CQuestTaskDialog.
    /// </summary>
    public static List< System.Type > FetchAllQuestTypes( )
    {
        List<System.Type> ret = new List< System.Type>();

        System.Reflection.Assembly[] assemblies = System.AppDomain.CurrentDomain.GetAssemblies();
        foreach(System.Reflection.Assembly assembly in  assemblies)
        {
            foreach(System.Type t in assembly.GetTypes())
            {
                if(t.IsSubclassOf(typeof(CQuestTaskBase)))
                {
                    ret.Add(t);
                }
            }
        }
        return ret;
    }
}
