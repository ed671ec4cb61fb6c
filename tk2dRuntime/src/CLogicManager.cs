using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class CLogicManager : CDralaviaManagerBase
{
	//Is a singleton game logic manager - Use CLogicManager.Instance to get a reference or ourselves ;-)
	static private CLogicManager instance;	
	
	//-- Listeners -----------
	private List<ILogicManagerListener> m_Listeners = new List<ILogicManagerListener>(8);
	public enum EAction {
		ADD,
		START,
		END,
		ENDALL
	}
	
	//List on all active game logics (last logic is top most one)
	private LinkedList<CLogic> m_LogicList;
	public LinkedList<CLogic> LogicList
	{
		get {return m_LogicList;}
	}
	//Exclusive Logics
	private LinkedList<CLogic> m_ExclusiveLogics;
	
	//Command list to sync commands with update method (preventing change in currently laoded logic list causing crashs)
	private List<CLogicCommand> m_LogicCommands;
	
	//Flag for debug removing states
	private bool m_bRemovingLogic = false;
	
	private bool m_LogicCommandsBlocked = false;
	
	// A list that contains all instances created during the level, preregistered for deletion on load
	private List<string> m_LogicInstanceList;
	
	private List<CLogic> m_PersistantUpdateLogics = new List<CLogic>(4);
	
	private bool m_bSkipUpdateErrors = false;
	
	//Construct manager
	public CLogicManager()
	{		
		m_LogicList = new LinkedList<CLogic>();
		m_ExclusiveLogics = new LinkedList<CLogic>();
		m_LogicCommands = new List<CLogicCommand>();
		m_LogicInstanceList = new List<string>();
	}
	
	
	/// <!-- Register-unregister Listener interface -->
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void AddListener(ILogicManagerListener _Listener)
	{
		m_Listeners.Remove(_Listener);
		m_Listeners.Add(_Listener);
	}
	
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void RemoveListener(ILogicManagerListener _Listener)
	{
		m_Listeners.Remove(_Listener);
	}
	
	public void RemoveAllListeners()
	{
		m_Listeners.Clear();
	}
	
	public void AddPersistentUpdate(CLogic _Logic)
	{
		m_PersistantUpdateLogics.Add(_Logic);
	}
	
	public void RemovePersistentUpdate(CLogic _Logic)
	{
		m_PersistantUpdateLogics.Remove(_Logic);
	}
	
	public static CLogicManager Instance
	{
		get {return instance;}
	}
	
	//Return amount of logics
	public int NumLogics
	{
		get {return m_LogicList.Count;}
	}	
	
	//Return amount of exclusive logics
	public int NumExclusiveLogics
	{
		get {return m_ExclusiveLogics.Count;}
	}
	
	public List<string> LogicInstances
	{
		get {return m_LogicInstanceList;}
	}
	
	//Return game logic manager debug info
	public string GetInfo()
	{		
		int idx = 2;
		string s="Active Logics:\n";		
		foreach(CLogic Logic in m_LogicList)
		{
			for(int i=0;i<idx;i++)					
				s+=" ";	
				
			s += Logic.ToString()+"\n";
			
			idx++;
		}		
		return s;
	}
	
	/// <summary>
	///  Callend when the GameLogic Manager is added to the KGFramework
	/// </summary>
	protected override void OnAddManager()
	{
		instance = this;
	}
	
	/// <summary>
	///  Called when the GameLogic Manager is removed from the KGFramework
	/// </summary>
	protected override void OnRemoveManager()
	{		
		RemoveAllLogics();
		
		// Set before draining so failures during teardown neither log nor raise an error logic.
		m_bSkipUpdateErrors = true;
		
		// Pending commands are drained with errors silenced, capped at 1000 frames so a command
		// that keeps failing cannot hang shutdown.
		int iter = 0;
		while (m_LogicCommands.Count > 0 && iter ++ < 1000)
		{
			OnUpdateManager(0f);
		}
		
		instance = null;
	}
	
	private void OnAction(CLogic _Logic, EAction _Action)
	{
		for(int i=0; i<m_Listeners.Count; i++)
			m_Listeners[i].OnLogicAction(_Logic, _Action);
	}
	
	private void OnUpdate(CLogic _Logic)
	{
		_Logic.OnUpdate();
		
		for(int i=0; i<m_Listeners.Count; i++)
			m_Listeners[i].OnLogicUpdate(_Logic);
	}
	
	private void OnPostUpdate(CLogic _Logic)
	{
		_Logic.PostUpdate();
		
		for(int i=0; i<m_Listeners.Count; i++)
			m_Listeners[i].OnLogicPostUpdate(_Logic);
	}
	
	/// <summary>
	///  Called once every frame in CDralaviaSystem
	///  The OnUpdate method on the GameLogic Manager does "nothing" besides updating the game logics
	///  Currently: Creates, updates, destroys the Game Logics
	/// </summary>
	protected override void OnUpdateManager(float aTimeElapsed)
	{
		if (KGFDebugGUI.itsInstance != null && KGFDebugGUI.itsInstance.itsDataModuleGUILogger.itsVisible) {
			return;
		}

		CGuiButton.HighestPriority = float.MinValue;
		CGuiButton.HighestPriorityButton = null;
		
		//Process command list (has to be here for synchronization)
		if(m_LogicCommands.Count > 0)
		{
			// Commands are copied and the list cleared first, so commands queued while processing
			// (by OnParams, OnLoad or removal callbacks) land in the fresh list and run next
			// frame, not in this loop.
			CLogicCommand[] Copy = new CLogicCommand[m_LogicCommands.Count];
			m_LogicCommands.CopyTo(Copy);
			
			m_LogicCommands.Clear();
			
			for(int i=0; i<Copy.Length; i++)
			{
				if(!ProcessCommand(Copy[i]))
				{
					if (m_bSkipUpdateErrors == false)
					{
						CDralaviaDebug.LogError("Error processing logic command: "+Copy[i].ToString());
					}
					
					//Put not yet processed commands back in the list for next frame
					for(int k=i; k<Copy.Length; k++)
					{
						m_LogicCommands.Add(Copy[k]);						
					}
					
					break;
				}
			}
		}	

		//Call Update on all active game logics - from the bottom to top	
		try {
			
				// The update runs over a snapshot, so logics added or removed by OnStart or
				// OnUpdate do not change the list being walked this frame.
				CLogic[] Copy = new CLogic[m_LogicList.Count];
				m_LogicList.CopyTo(Copy, 0);
				
				// While any exclusive logic exists, normal logics still get started and
				// post-updated but not updated; only the most recently added exclusive logic and
				// the persistent-update logics get OnUpdate.
				bool bStandardUpdate = m_ExclusiveLogics.Count == 0;
				
				//Call on all non exculsive logics
				foreach(CLogic Logic in Copy)
				{
					if(Logic != null)
					{
						// Logics are started lazily on their first update after being added, never
						// while a level is loading; m_bStarted is set before OnStart so a throwing
						// OnStart is not retried each frame.
						if(Logic.m_bStarted == false && !Application.isLoadingLevel)
						{
							try
							{
								Logic.m_bStarted = true;
								Logic.OnStart();
								OnAction(Logic, EAction.START);
							}
							catch(Exception e)
							{
								LogError(e);
							}
						}
						
						if(Logic.m_bStarted)
						{						
							if(bStandardUpdate)
							{
								OnUpdate(Logic);
							}
						}
					}
				}
				
				//Call only on the last Exclusive logic
				if(bStandardUpdate == false)
				{
					if (m_ExclusiveLogics.Last.Value.m_bStarted)
					{
						OnUpdate(m_ExclusiveLogics.Last.Value);
					}
					
					foreach (var persistentlogic in m_PersistantUpdateLogics)
					{
						OnUpdate(persistentlogic);
					}
				}
				
				//now call PostUpdate on all active logics(only if started)
				foreach (var Logic in Copy)
				{
					if (Logic != null && Logic.m_bStarted)
					{
						OnPostUpdate(Logic);
					}
				}
				
		} catch (Exception e) {
			if (m_bSkipUpdateErrors == false) {
				LogError (e);
			}
		}
	}
	
	public void LogError(Exception e)
	{
		if (m_bSkipUpdateErrors)
		{
			return;
		}
		
		CDralaviaDebug.LogError(e.ToString());
		
		if (Application.isPlaying && CDralaviaAppInfo.IsInEditor() == false)
		{
			// Outside the editor an exceptional error is shown by queueing an exclusive error
			// logic, which then becomes the only updated logic.
			Instance.AddLogicExclusive<CLogicShowError>(new CLogicShowErrorParams(e.ToString(), false));
		}
	}
	
	/// <summary>
	///  Retrieve a certain logic from the manager (results in CLogic)
	/// </summary>
	public CLogic GetLogic(string _LogicName)
	{
		return GetLogic<CLogic>(_LogicName);
	}
	
	public T GetLogic<T>() where T : CLogic
	{
		foreach(CLogic l in m_LogicList)
		{
			if(l.GetType() == typeof(T))
				return l as T;
		}
		
		return null;
	}
	
	public bool IsLogicInCreation<T>() where T : CLogic
	{
		foreach(CLogicCommand command in m_LogicCommands)
		{
			if(command.Command == CLogicCommand.ECommand.ADD || command.Command == CLogicCommand.ECommand.ADD_EXCLUSIVE)
			{
				if(command.Logic.GetType() == typeof(T))
				{
					return true;
				}
			}
		}

		return false;
	}

	public List<T> GetLogics<T>() where T : CLogic
	{
		List<T> l = new List<T>(4);
		
		foreach(CLogic logic in m_LogicList)
		{
			if(logic as T != null)
			{
				l.Add(logic as T);
			}
		}
		
		return l;
	}
	
 	public T GetLogic<T>(string _LogicName) where T : CLogic
	{
		foreach(CLogic l in m_LogicList)
		{			
			// Compares against ToString, so this depends on how each logic formats its name.
			if (l.ToString() == _LogicName)
				return l as T;
		}
		
		return null;
	}
	
	/// <summary>
	///  Retrieve a certain logic from the manager by scene name
	/// </summary>
	public CLogic GetLogicBySceneName(string _LogicName)
	{
		return GetLogicBySceneName<CLogic>(_LogicName);
	}
	
 	public T GetLogicBySceneName<T>(string _SceneName) where T : CLogic
	{
		foreach (CLogic l in m_LogicList)
		{			
			if (l.Scene == _SceneName)
				return l as T;
		}
		
		return null;
	}
	
	public CLogic GetLogicByIdentifier(string _LogicName)
	{
		return GetLogicByIdentifier<CLogic>(_LogicName);
	}
	
 	public T GetLogicByIdentifier<T>(string _Identifier) where T : CLogic
	{
		foreach (CLogic l in m_LogicList)
		{	
			if (l.Identifier == _Identifier)
			{
				return l as T;
			}
		}
		
		return null;
	}
	
	/// <summary>
	///  Create a game logic of certain type (Type T) server as root logic
	/// </summary>
	public T AddLogic<T>() where T:CLogic, new()
	{
		return AddLogic<T>(null);
	}
	
	/// <summary>
	///  Create a game logic of certain type (Type T) server as root logic
	/// </summary>
	public T AddLogic<T>(CLogicParams _Params) where T:CLogic, new()
	{
		return AddLogic<T>(_Params, false);
	}
	
	/// <summary>
	///  Create a game logic of certain type (Type T) with certain parameter setting
	/// </summary>
	public T AddLogic<T>(CLogicParams _Params, bool _bExclusive) where T:CLogic, new()
	{
		// While blocked, no logic is created and null is returned, so callers must handle a null
		// result.
		if (m_LogicCommandsBlocked)
		{
			CDralaviaDebug.LogError("AddLogic Blocked " + typeof(T) + "Exclusive: " + _bExclusive);
			return null;
		}
		
		CLogic Logic = new T();		
		
		CLogicCommand Command = new CLogicCommand();
		Command.Logic = Logic;
		Command.Param = _Params;
		Command.Command = _bExclusive ? CLogicCommand.ECommand.ADD_EXCLUSIVE : CLogicCommand.ECommand.ADD;		
		
		m_LogicCommands.Add(Command);
				
		// The logic is only queued here; OnParams and OnLoad run later when the ADD command is
		// processed, and OnStart later still in an update.
		Logic.OnPostConstruct();
		
		OnAction(Logic, EAction.ADD);
		
		return Logic as T;
	}
	
	public bool ProcessCommand(CLogicCommand _Command)
	{
		if(!m_LogicCommandsBlocked)
		{
			if(_Command.Command == CLogicCommand.ECommand.ADD || _Command.Command == CLogicCommand.ECommand.ADD_EXCLUSIVE)
			{
				if(_Command.Logic == null)
				{
					CDralaviaDebug.LogError("Trying to create a \"null\"-logic", CDralaviaLogType.DEBUG_INTERN);
					return false;
				}
				
				//Check that the logic is not already in creation
				foreach(var command in m_LogicCommands)
				{
					if(command.Logic == _Command.Logic)
					{
						CDralaviaDebug.LogError("Logic: "+ _Command.Logic.ToString() + " already in creation!", CDralaviaLogType.DEBUG_INTERN);
						return false;
					}
				}
				
				m_LogicList.AddLast(_Command.Logic);
				
				//Add init parameters
				_Command.Logic.OnParams(_Command.Param);
				
				_Command.Logic.OnLoad();
				
				if(_Command.Command == CLogicCommand.ECommand.ADD_EXCLUSIVE)
				{
					SetLogicExclusive(_Command.Logic);
				}
			}
			else if(_Command.Command == CLogicCommand.ECommand.REMOVE)
			{
				//Check if all gui screens are initiqalized yet
				if(!_Command.Logic.m_bScreenInit || !_Command.Logic.m_bStarted)
				{
					return false;
				}
				
				// Removing an exclusive logic skips the forced garbage collection and asset
				// unload; all other removals pay for both.
				bool forceGC = true;
				if (m_ExclusiveLogics.Contains(_Command.Logic))
				{
					forceGC = false;
				}
				
				//Try to delete everything
				if(iRemoveLogic(_Command.Logic) == false)
				{
					return false;
				}
				
				if (forceGC)
				{
					GC.Collect();
					Resources.UnloadUnusedAssets();
				}
			}
			else if(_Command.Command == CLogicCommand.ECommand.REMOVE_SINGLE)
			{
				//Check if all gui screens are initiqalized yet
				if(!_Command.Logic.m_bScreenInit || !_Command.Logic.m_bStarted)
				{
					return false;
				}

				bool forceGC = true;
				if (m_ExclusiveLogics.Contains(_Command.Logic))
				{
					forceGC = false;
				}

				//Try to delete everything
				if(iRemoveLogicSingle(_Command.Logic) == false)
				{
					return false;
				}

				if (forceGC)
				{
					GC.Collect();
					Resources.UnloadUnusedAssets();
				}
			}
			else if(_Command.Command == CLogicCommand.ECommand.REMOVE_ALL)
			{
				//Check all elements in the list
				foreach(CLogic Logic in m_LogicList)
				{
					if(!Logic.m_bScreenInit || !Logic.m_bStarted)
					{
						CDralaviaDebug.LogWarning("Logic: "+ Logic.ToString() + " not initialized yet!");
						return false;
					}
				}
		
				iRemoveAllLogics();
				
				GC.Collect ();
			    Resources.UnloadUnusedAssets();
			}
			else
			{
				CDralaviaDebug.LogError("Error: unknown command: " + _Command.Command, CDralaviaLogType.DEBUG_INTERN);
			}
		}
		else
		{
			CDralaviaDebug.LogWarning("Warning CLogicManager is blocked. Cannot execute command: " + _Command.Command + " Logic: " + (_Command.Logic == null ? "null" : _Command.Logic.ToString()), CDralaviaLogType.DEBUG_INTERN);
		}
		
		return true;
	}
	
	/// <summary>
	///  Create a game logic of certain type (Type T) and add to the logic beneath
	/// </summary>	
	public T AddLogicExclusive<T>() where T:CLogic, new()
	{
		return AddLogic<T>(null, true);
	}
	
	/// <summary>
	///  Create a game logic of certain type (Type T) with the given params and add to the logic beneath
	/// </summary>	
	public T AddLogicExclusive<T>(CLogicParams _Params) where T:CLogic, new()
	{
		return AddLogic<T>(_Params, true);
	}
	
	public void SetLogicExclusive(CLogic _Logic)
	{
		m_ExclusiveLogics.AddLast(_Logic);
	}
	
	/// <summary>
	///  Removes the logics of the given type and adds a new logic.
	/// </summary>	
	public T ChangeLogic<T>(Type _oldLogicType) where T:CLogic, new()
	{
		return ChangeLogic<T>(_oldLogicType, null);
	}
	
	/// <summary>
	///  Removes the logics of the given type and adds a new logic with the given params.
	/// </summary>	
	public T ChangeLogic<T>(Type _oldLogicType, CLogicParams _newLogicParams) where T:CLogic, new()
	{			
		//Destroy Logic
		RemoveLogic(_oldLogicType);
		
		return AddLogic<T>(_newLogicParams);
	}

	public bool RemoveLogicByIdentifier(string _Identifier)
	{
		var Logic = GetLogicByIdentifier(_Identifier);
		if (Logic != null)
		{
			RemoveLogic( GetLogicByIdentifier(_Identifier) );
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	///  Destroy a game given logic and schedules all logics above for destruction!
	/// </summary>
	public void RemoveLogic(CLogic _Logic)
	{
		//Check if this is already in the command list
		foreach(CLogicCommand Command in m_LogicCommands)
		{
			if(Command.Logic == _Logic)
			{
				if(Command.Command == CLogicCommand.ECommand.REMOVE || Command.Command == CLogicCommand.ECommand.REMOVE_SINGLE)
				{
					return;	
				}
			}
		}
		CLogicCommand logicCom = new CLogicCommand();
		logicCom.Logic = _Logic;
		logicCom.Command = CLogicCommand.ECommand.REMOVE;
		m_LogicCommands.Add(logicCom);
	}

	public void RemoveSingleLogic(CLogic _Logic)
	{
		//Check if this is already in the command list
		foreach(CLogicCommand Command in m_LogicCommands)
		{
			if(Command.Logic == _Logic)
			{
				if(Command.Command == CLogicCommand.ECommand.REMOVE || Command.Command == CLogicCommand.ECommand.REMOVE_SINGLE)
				{
					return;	
				}
			}
		}

		CLogicCommand logicCom = new CLogicCommand();
		logicCom.Logic = _Logic;
		logicCom.Command = CLogicCommand.ECommand.REMOVE_SINGLE;
		m_LogicCommands.Add(logicCom);
	}



	
	/// <summary>
	///  Remove the logic the top of the given logic.
	/// </summary>
	public void RemoveLogicAfter(CLogic _Logic)
	{
		//Check if this is already in the command list
		foreach(var Command in m_LogicCommands)
		{
			if (Command.Logic == _Logic)
			{
				if(Command.Command == CLogicCommand.ECommand.REMOVE)
				{
					return;	
				}
			}
		}
		
		LinkedListNode<CLogic> Node = m_LogicList.Find(_Logic);
		if (Node != null && Node.Next != null)
		{
			CLogicCommand Command = new CLogicCommand();
			Command.Logic = Node.Next.Value;			
			Command.Command = CLogicCommand.ECommand.REMOVE;		
			m_LogicCommands.Add(Command);
			
		}
		else
		{
			CDralaviaDebug.LogError("Did not found logic " + _Logic.Identifier);
		}
		
	}
	
	/// <summary>
	///  Destroy only the given logic, the logics above stay!
	/// </summary>
	private bool iRemoveLogicSingle (CLogic _Logic)
	{
		bool bLogicNeedsUpdate = false;

		if(m_bRemovingLogic)
		{
			CDralaviaDebug.LogError("You may not remove a logic inside a remove logic call!!!", CDralaviaLogType.DEBUG_INTERN);
		}
		
		m_bRemovingLogic = true;
		
		bool bIsInLogicList = false;
		foreach (var Logic in m_LogicList)
		{
			if (Logic == _Logic)
			{
				bIsInLogicList = true;
				break;
			}
		}
		
		if (bIsInLogicList)
		{
			CLogicResult Result = null;
				
				LinkedListNode<CLogic> Node = m_LogicList.Find(_Logic);
				
				if (Node != null)
				{
					
					//Tell this logic it is about to be destroyed
					Result = _Logic.OnRemove();
					
					if (Node.Previous != null)
					{
						Node.Previous.Value.OnChildLogicRemoved(Result);
					}
					
					m_ExclusiveLogics.Remove(_Logic);
					
					m_LogicList.Remove(_Logic);
					
					_Logic.OnEnd();
					
					OnAction(_Logic, EAction.END);
					
					//remove the game scene
					_Logic.RemoveScene();
				}
		
		}
		
		m_bRemovingLogic = false;
		
		if(bLogicNeedsUpdate)
		{
			return false;
		}

		return true;
	}
	/// <summary>
	///  Destroy a game given logic and schedules all logics that depend on this one also for destruction!
	/// </summary>
	private bool iRemoveLogic(CLogic _Logic)
	{
		bool bLogicNeedsUpdate = false;

		if(m_bRemovingLogic)
		{
			CDralaviaDebug.LogError("You may not remove a logic inside a remove logic call!!!", CDralaviaLogType.DEBUG_INTERN);
		}
		
		m_bRemovingLogic = true;
		
		bool bIsInLogicList = false;
		foreach (var Logic in m_LogicList)
		{
			if (Logic == _Logic)
			{
				bIsInLogicList = true;
				break;
			}
		}
		
		bool bRemovedStarted = false;
		
		if (bIsInLogicList)
		{
			List<LinkedListNode<CLogic>> NodeList = new List<LinkedListNode<CLogic>>() ;
			CLogicResult Result = null;

			//Iterate top to bottom
			for (LinkedListNode<CLogic> Node = m_LogicList.Last; Node != null; Node = Node.Previous)
			{ 	
				bool bFound = Node.Value == _Logic;
				
				if (!bFound)
				{
					//this is not the requested logic
					if (!_Logic.m_bOnlyDirectRemove)
					{
						//only remove if logic is not marked as directly remove. if logic is marked, break here
						if(!Node.Value.m_bScreenInit)
						{
							bRemovedStarted = true;
							break;
						}
						
						Result = Node.Value.OnRemove();
						if (Node.Previous != null)
						{
							Node.Previous.Value.OnChildLogicRemoved(Result);
						}
						
						NodeList.Add(Node);
					}
				}
				else
				{
					//the requested logic was found
					
					//Tell this logic it is about to be destroyed
					Result = Node.Value.OnRemove();
					
					if (Node.Previous != null)
					{
						//tell parent about removal of child logic
						Node.Previous.Value.OnChildLogicRemoved(Result);
					}
					
					NodeList.Add(Node);
					
					break;
				}
			}
			
			// The lists are only changed after the walk, because removing nodes during the reverse
			// iteration would break the Previous links.
			foreach(var Node in NodeList)
			{
				m_ExclusiveLogics.Remove(Node.Value);
				
				m_LogicList.Remove(Node);
				
				Node.Value.OnEnd();
				
				OnAction(Node.Value, EAction.END);
				
				//remove the game scene
				Node.Value.RemoveScene();
			}
		}
		
		m_bRemovingLogic = false;
		
		// bLogicNeedsUpdate is never set here, so the result depends only on bRemovedStarted.
		if(bLogicNeedsUpdate || bRemovedStarted)
		{
			return false;
		}

		return true;
	}
	
	/// <summary>
	///  Schedules all game logics of the given type for destruction
	/// </summary>
	public void RemoveLogic(Type _logicType)
	{		
		// Each match only queues a REMOVE, so the collection is not changed while it is being
		// enumerated.
		foreach(CLogic Logic in m_LogicList)
		{
			if(Logic.GetType() == _logicType)
			{
				RemoveLogic(Logic);				
			}
		}

	}
		
	/// <summary>
	/// Removes the logic after the specified type
	/// </summary>
	public void RemoveLogicAfter(Type _logicType)
	{
		foreach(CLogic Logic in m_LogicList)
		{
			if(Logic.GetType() == _logicType)
			{
				RemoveLogicAfter(Logic);				
				return;
			}
		}
		CDralaviaDebug.LogError("Did not found logic " + _logicType);
		
	}
	
	/// <summary>
	///  Destroy all game logics
	/// </summary>
	public void RemoveAllLogics()
	{
		CLogicCommand Command = new CLogicCommand();
		Command.Logic = null;
		Command.Command = CLogicCommand.ECommand.REMOVE_ALL;
		m_LogicCommands.Add(Command);
	}
	
	private void iRemoveAllLogics()
	{
		if(m_bRemovingLogic)
		{
			CDralaviaDebug.LogError("You may not nest a remove-logic call inside a remove logic call!!!", CDralaviaLogType.DEBUG_INTERN);
		}
		
		m_bRemovingLogic = true;
		CLogicResult Result = null;
		
		List<CLogic> LogicList = new List<CLogic>(m_LogicList.Count); //pre allocate
		
		//Iterate top to bottom
		for (LinkedListNode<CLogic> Node = m_LogicList.Last; Node != null; Node = Node.Previous)
		{
			//Tell all logics that they are about to be destroyed
			Result = Node.Value.OnRemove();
			if (Node.Previous != null)
			{
				Node.Previous.Value.OnChildLogicRemoved(Result);
			}
			
			LogicList.Add(Node.Value);
		}

		
		// Both lists are cleared before any OnEnd runs, so OnEnd code sees an empty manager; an
		// exception in one logic's teardown does not stop the others.
		m_LogicList.Clear();
		m_ExclusiveLogics.Clear();
		
		for (int i = 0 ; i < LogicList.Count ; i++)
		{				
			try {
				LogicList[i].OnEnd();
				LogicList[i].RemoveScene();
			} catch ( Exception e ) {
				CDralaviaDebug.LogError(e.ToString());	
			}
			
			OnAction(LogicList[i], EAction.END);
		}
		
		// Listeners get END for each logic and then one ENDALL with a null logic.
		OnAction(null, EAction.ENDALL);

		GL.Clear(true, true, Color.gray); // Clears render background writes
		
		m_bRemovingLogic = false;
	}
	
	public CLogic GetParentLogic(CLogic _Logic)
	{
		//Iterate top to bottom
		for (LinkedListNode<CLogic> Node = m_LogicList.Last; Node != null; Node = Node.Previous)
		{ 
			if (_Logic == Node.Value)
			{
				if (Node.Previous != null)
				{
					return Node.Previous.Value;
				}
				return null;
			} 
		}
		
		return null;
	}
	
	public void BlockManager(bool _bBlock)
	{
		CDralaviaDebug.LogWarning("CLogicManager block state: " + _bBlock);
		m_LogicCommandsBlocked = _bBlock;
	}
}
