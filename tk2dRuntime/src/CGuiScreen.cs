/*
 * Turns a camera object into a GUI screen that draws its child GUI elements on a layer of its own.
 * Start attaches the screen to a CLogicGui for its scene name, or else to CScreenManager, then
 * locks a layout layer, limits the camera to it and moves the direct child elements onto it.
 * ScreenUpdate and ScreenPostUpdate pass each frame on to those elements, and in play the camera
 * can stay off until the first post-update. OnEnd gives the layer back unless KeepLayerLocked is
 * set.
 */
using System.Collections.Generic;
using UnityEngine;


[ExecuteInEditMode]
public class CGuiScreen : CGuiCallbackReceiver
{
	private void OnLevelWasLoaded(int aLevel)
	{
	}

	/// <summary>
	/// 初期化
	/// </summary>
	void Awake()
	{
        // In play with a logic manager present, the camera is hidden until the first
        // ScreenPostUpdate unless ShowImmediate is set.
        m_GuiCamera = gameObject.GetComponent<Camera>();
        if ((m_GuiCamera != null) && (CLogicManager.Instance != null) && Application.isPlaying)
        {
		    if (!m_bShowImmediate)
		    {
			    m_GuiCamera.enabled = false;
		    }

		    if (m_bDoCamAdjustment)
		    {
			    // When the aspect ratio isn't about 4:3, the orthographic size is set so the view
			    // is 1024 units wide: at 1920x1080 the rate is 1.7778 and the size becomes 288, a
			    // half-width of 512.
			    float ScreenRate = CGuiManager.Instance.ScreenResolution.x / CGuiManager.Instance.ScreenResolution.y;
			    if (Mathf.Abs(ScreenRate - 1.3333f) > 0.01f)
			    {
				    m_GuiCamera.orthographicSize = 512 / ScreenRate;
			    }
		    }
        }
	}

	/// <summary>
	/// 開始
	/// </summary>
	void Start()
	{
		// 管理マネージャーに登録されていない場合はスクリーンをステートに登録する
		if (!m_bIsRegistered)
		{
			CLogicManager LogicManager = CLogicManager.Instance;
			CLogicGui Logic = null;

			// Without a logic manager, or with the scene name "#NONE#", the screen goes to
			// CScreenManager if one exists.
			if (LogicManager != null && m_SceneName != "#NONE#")
			{
                // Screen所持済みの場合は登録しない
			    List<CLogicGui> logics = LogicManager.GetLogics<CLogicGui>();
			    // Prefers the first logic for this scene whose screens don't yet include one with
			    // the same scene name, so several logics of one scene each get their own screen.
			    foreach (CLogicGui logic in logics)
			    {
				    if (logic.Scene == m_SceneName)
				    {
					    bool HasCam = false;
					    foreach (var screen in logic.GuiScreens)
					    {
						    // 所持済
						    if (screen.m_SceneName == m_SceneName)
						    {
							    HasCam = true;
						    }
					    }
					    if (!HasCam)
					    {
						    Logic = logic;
						    break;
					    }
				    }
			    }

			    // 見つからなかった場合は1つだけ見つけて登録
			    if (Logic == null)
			    {
				    Logic = LogicManager.GetLogicBySceneName<CLogicGui>(m_SceneName);
			    }

			    if (Logic != null)
			    {
				    Logic.AddScreen(this);
				    GuiCallbackReceiver = Logic;
				    Logic.m_bScreenInit = true;
			    }
			    else if (!CDralaviaAppInfo.IsInEditor() || Application.isPlaying)
			    {
				    // The missing-scene error is held back only in the editor outside play mode.
				    CDralaviaDebug.LogError("Scene " + m_SceneName + " not found.");
			    }
			}
			else if (CScreenManager.Instance != null)
			{
				CScreenManager.Instance.AddScreen(this);
			}
		}

		// 固有レイヤーを格納
		m_Layer = CGlobalsBase.GetAndLockLayoutLayer();
		m_LayerMask = CGlobalsBase.ConvertLayerToMask(m_Layer);

		SetCullingMaskForCamera(m_LayerMask);

		m_GuiCamera = gameObject.GetComponent<Camera>();
		// Children are collected only now, after the layer is locked, so the layer set just above
		// reaches them.
		RebuildScreenObjects();

		if (CDevManager.Instance != null)
		{
			CDevManager.Instance.UpdateFPSTextLayer();
		}
	}

	/// <summary>
	/// スクリーン内部にあるオブジェクトをまとめる
	/// </summary>
	public void RebuildScreenObjects()
	{
		// Collects direct children only; deeper descendants aren't added, and any later change to
		// the children needs another call so per-frame calls and the layer reach them.
		m_GuiNulls = new List<CGuiElement>();

		Transform _tfMy = transform;
		for (int i = 0; i < _tfMy.childCount; i++)
		{
			GameObject child = _tfMy.GetChild(i).gameObject;
			CGuiElement childEle = child.GetComponent<CGuiElement>();
			if (childEle && !ReferenceEquals(childEle, this))
			{
				m_GuiNulls.Add(childEle);
			}
		}

		SetLayerForObjects(m_Layer);
	}

	/// <summary>
	/// 終了処理
	/// </summary>
	public void OnEnd()
	{
		// A layer of 0 means none was locked, so nothing is freed; with KeepLayerLocked set the
		// layer stays taken after the screen ends.
		if (m_Layer != 0)
		{
			if (!m_bKeepLayerLocked)
			{
				CGlobalsBase.FreeLockedLayoutLayer(m_Layer);

				if (CDevManager.Instance != null)
				{
					CDevManager.Instance.UpdateFPSTextLayer();
				}
			}
		}
	}

	public void OnDisable()
	{
	}

	/// <summary>
	///　カメラ描画判定に使用するレイヤーマスクを指定
	/// </summary>
	/// <param name="_Layer">レイヤーマスク</param>
	private void SetCullingMaskForCamera( int _Layer )
	{
		Camera _GuiCamera = GuiCamera;
		if (_GuiCamera != null)
		{
			// Clearing only depth keeps what lower-depth cameras have drawn, so the GUI draws on
			// top of it.
			_GuiCamera.clearFlags = CameraClearFlags.Depth;
			_GuiCamera.cullingMask = _Layer;
		}
	}

	/// <summary>
	/// 配下GUIオブジェクトのレイヤー変更
	/// </summary>
	/// <param name="_Layer">レイヤー</param>
	private void SetLayerForObjects( int _Layer )
	{
		foreach (CGuiElement guiNull in m_GuiNulls)
		{
			if (guiNull != null)
			{
				guiNull.SetLayer(_Layer);
			}
		}
	}

	/// <summary>
	/// 補助線描画
	/// </summary>
	private void OnDrawGizmosSelected()
	{
		// Outlines the 1024 by 768 area centred on the origin, the same width the camera
		// adjustment keeps.
		if (CDralaviaAppInfo.IsInEditor() && Camera.current == GuiCamera)
		{
			Gizmos.color = Color.cyan;

			Vector3[] VertexArray = new Vector3[4];
			VertexArray[0] = new Vector3(-512f, 384f, 1.0f);
			VertexArray[1] = new Vector3(512f, 384f, 1.0f);
			VertexArray[2] = new Vector3(512f, -384f, 1.0f);
			VertexArray[3] = new Vector3(-512f, -384f, 1.0f);

			Gizmos.DrawLine(VertexArray[0], VertexArray[1]);
			Gizmos.DrawLine(VertexArray[1], VertexArray[2]);
			Gizmos.DrawLine(VertexArray[2], VertexArray[3]);
			Gizmos.DrawLine(VertexArray[3], VertexArray[0]);
		}
	}

	/// <summary>
	/// 毎フレーム処理
	/// </summary>
	public void Update()
	{
		// Drives the elements itself only in the editor when no logic manager exists; otherwise
		// Update does nothing here.
		if (CDralaviaAppInfo.IsInEditor())
		{
			if(CLogicManager.Instance == null)
			{
				ScreenUpdate();
                ScreenPostUpdate();
			}
		}
	}

	/// <summary>
	/// GUIの毎フレーム処理
	/// </summary>
	public void ScreenUpdate()
	{
		if (m_GuiNulls != null)
		{
			foreach (CGuiElement guiNull in m_GuiNulls)
			{
				if (guiNull != null)
				{
					guiNull.ScreenUpdate();
				}
			}
		}
	}

	/// <summary>
	/// GUIの毎フレーム終了時処理
	/// </summary>
	public void ScreenPostUpdate()
	{
		if (m_GuiNulls != null)
		{
			foreach (CGuiElement guiNull in m_GuiNulls)
			{
				if (guiNull != null)
				{
					guiNull.ScreenPostUpdate(null);
				}
			}
		}

		// The first post-update turns the camera on, so a screen hidden in Awake appears only
		// after its elements have had one update pass.
		if (m_bFirstUpdate)
		{
			if (m_GuiCamera != null)
			{
				m_GuiCamera.enabled = true;
			}

			m_bFirstUpdate = false;
		}
	}

	/// <summary>
	/// メインスレッドでのアクティブON/OFF変更
	/// </summary>
	/// <param name="_bEnable"></param>
	public void Enabled(bool _bEnable)
	{
		// Needs RebuildScreenObjects to have run first, since m_GuiNulls stays null until then.
		foreach (CGuiElement guiNull in m_GuiNulls)
		{
			if (guiNull != null)
			{
				guiNull.Enabled = _bEnable;
			}
		}
	}

	/// <summary>
	/// メインスレッドでのレンダーアクティブON/OFF変更
	/// </summary>
	/// <param name="_bEnable"></param>
	public void RenderActive(bool _bEnable)
	{
		foreach (CGuiElement guiNull in m_GuiNulls)
		{
			if (guiNull != null)
			{
				guiNull.RenderActive = _bEnable;
			}
		}
	}

	/// <summary>
	/// Input座標からViewport座標を取得する
	/// </summary>
	/// <param name="_inputPosition">Input座標</param>
	/// <returns>Viewport座標</returns>
	public Vector2 InputPositionToCustomViewPortPosition( Vector3 _inputPosition )
	{
		return CUnityUtils.InputPositionToCustomViewPortPosition(_inputPosition, m_GuiCamera);
	}

	public Vector2 WorldspacePositionToCustomViewPortPosition(Vector3 _worldspacePosition)
	{
		return CUnityUtils.WorldspacePositionToCustomViewPortPosition(_worldspacePosition, m_GuiCamera);
	}
	/// <summary>
	/// レイヤーをロックし続けるかどうか
	/// </summary>
	public bool KeepLayerLocked
	{
		set { m_bKeepLayerLocked = value; }
		get { return m_bKeepLayerLocked; }
	}

	/// <summary>
	/// カメラ調整
	/// </summary>
	public bool DoCamAdjustment
	{
		set { m_bDoCamAdjustment = value; }
		get { return m_bDoCamAdjustment; }
	}

	/// <summary>
	/// レイヤー
	/// </summary>
	public int Layer
	{
		get { return m_Layer; }
	}

	/// <summary>
	/// レイヤーマスク
	/// </summary>
	public int LayerMask
	{
		get { return m_LayerMask; }
	}

	/// <summary>
	/// 表示するシーン名
	/// </summary>
	public string SceneName
	{
		set { m_SceneName = value; }
		get { return m_SceneName; }
	}

	/// <summary>
	/// GUI用カメラ取得
	/// </summary>
	public UnityEngine.Camera GuiCamera
	{
		get
		{
			// Unity's bool test is false for a destroyed camera too, so the component is fetched
			// again in that case.
			if (m_GuiCamera)
			{
				return m_GuiCamera;
			}

			m_GuiCamera = GetComponent<Camera>();
			return m_GuiCamera;
		}
	}

	/// <summary>
	/// 開始時即表示する
	/// </summary>
	public bool ShowImmediate
	{
		set { m_bShowImmediate = value; }
		get { return m_bShowImmediate; }
	}

	[SerializeField]
	private string m_SceneName;

	[SerializeField]
	private int m_iLocaIdRangeBegin;

	[SerializeField]
	private int m_iLocaIdRangeEnd = 1000;
	public int LocaIdRangeBegin
	{
		get { return m_iLocaIdRangeBegin; }
		set { m_iLocaIdRangeBegin = value; }
	}
	public int LocaIdRangeEnd
	{
		get { return m_iLocaIdRangeEnd; }
		set { m_iLocaIdRangeEnd = value; }
	}



	// Locaを扱うときは全てIntでの扱いの為
	// 特に接尾などはつけていません
	// ※扱いがわからなかった為、仮でつけています
    public int LocaIdRangeBeginInt
    {
        // These Int properties read and write the same fields as LocaIdRangeBegin and
        // LocaIdRangeEnd.
        get { return m_iLocaIdRangeBegin; }
        set { m_iLocaIdRangeBegin = value; }
    }
    public int LocaIdRangeEndInt
    {
        get { return m_iLocaIdRangeEnd; }
        set { m_iLocaIdRangeEnd = value; }
    }

	[SerializeField]
	private bool m_bShowImmediate;

	[SerializeField]
	private bool m_bDoCamAdjustment;

	/// <summary>
	/// Layer locked in Start and its bit mask; both stay 0 until Start runs.
	/// </summary>
	private int m_Layer;
	private int m_LayerMask;

	private bool m_bIsRegistered;
	/// <summary>
	/// True until the first ScreenPostUpdate enables the camera.
	/// </summary>
	private bool m_bFirstUpdate = true;
	private bool m_bKeepLayerLocked;

	private Camera m_GuiCamera;

	private List<CGuiElement> m_GuiNulls;
}
