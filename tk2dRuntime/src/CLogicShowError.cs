/*
 * Shows an error message on a full-screen overlay and waits for the Fire1 button. The parameters
 * object logs the message as soon as it is built and carries it, with a fatal flag, into OnParams.
 * OnLoad blocks the logic manager, OnStart builds a screen with a text box, and OnUpdate fills in
 * the text once a font is found. A press after a release then either unblocks the manager and
 * removes this logic or, for a fatal error, quits the application.
 */
using System;
using UnityEngine;

/// <summary>
/// Error画面表示用のパラメータ
/// </summary>
public class CLogicShowErrorParams : CLogicParams
{
    /// <summary>
    /// エラーメッセージ
    /// </summary>
    public string m_ErrorMessage;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="_ErrorMessage">エラーメッセージ</param>
    /// <param name="_bFatal">致命的か？</param>
    public CLogicShowErrorParams(string _ErrorMessage, bool _bFatal)
    {
        CDralaviaDebug.LogError(_ErrorMessage, CDralaviaLogType.Error);
        m_ErrorMessage = _ErrorMessage;
        m_bFatal = _bFatal;
    }

    /// <summary>
    /// 致命的エラーであるか？
    /// </summary>
    public bool m_bFatal;
}

/// <summary>
/// Error画面用のLogic
/// </summary>
public class CLogicShowError : CLogicGui
{
    private CGuiScreen m_Screen;
    private GameObject m_GoScreen;
    private GameObject m_GoTextBox;
    private CGuiTextBox m_TextBox;
    private int m_Layer;
    private bool m_IsInitialized;
    /// <summary>
    /// Copied from CLogicShowErrorParams in OnParams; decides whether dismissing quits the
    /// application.
    /// </summary>
    private bool m_bFatal;
    private bool m_bFireReleased;
    private string m_ErrorMessage = String.Empty;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public CLogicShowError()
    {
    }

    /// <summary>
    /// 使用するフォント名
    /// ※動的プロパティ変更不可
    /// </summary>
    public static String FontName
    {
        // Static, so one name serves every error screen; it is read only while the text is being
        // set up.
        get { return s_FontName; }
        set { s_FontName = value; }
    }

    /// <summary>
    /// タグによってパラメータが渡された際
    /// </summary>
    /// <param name="_Params">パラメータ</param>
    public override void OnParams(CLogicParams _Params)
    {
        // Other parameter types are ignored, leaving an empty message and a non-fatal error.
        CLogicShowErrorParams Params = _Params as CLogicShowErrorParams;
        if(Params != null)
        {
            m_ErrorMessage = Params.m_ErrorMessage;
            m_bFatal = Params.m_bFatal;
        }
    }

    /// <summary>
    /// ロード完了時
    /// </summary>
    public override void OnLoad()
    {
        base.OnLoad();

        // Blocked here and unblocked only when a non-fatal error is dismissed.
        CLogicManager.Instance.BlockManager(true);
    }

    /// <summary>
    /// スタート時
    /// </summary>
    public override void OnStart()
    {
        m_GoScreen = CGuiCreator.CreateGuiScreen(null);
        m_Screen = m_GoScreen.GetComponent<CGuiScreen>();
        // Depth 100 renders this camera after cameras with lower depth, so the error overlays
        // them.
        m_GoScreen.GetComponent<Camera>().depth = 100;

        AddScreen(m_Screen);	// CLogicScreenで登録関係をやりなおす
        m_bScreenInit = true;

        GameObject goNull = CUnityUtils.FindGameObject(m_GoScreen, "GuiNull");
        m_GoTextBox = CGuiCreator.CreateGuiTextBox(goNull);
        m_TextBox = m_GoTextBox.GetComponent<CGuiTextBox>();
        // The text box covers the full 1024 by 768 GUI area.
        m_TextBox.Size = new Vector3(1024, 768, 0.0f);
        
        base.OnStart();
    }

    /// <summary>
    /// 毎フレーム
    /// </summary>
    public override void OnUpdate()
    {
        // Retried every frame until the text mesh exists and a font matching FontName is loaded;
        // until then the message isn't shown.
        if(m_TextBox != null && m_TextBox.m_TextMesh != null && !m_IsInitialized)
        {
            // フォント自動取得
            UnityEngine.Object[] Obj = Resources.FindObjectsOfTypeAll(typeof(tk2dFontData));
            if(Obj != null && Obj.Length > 0)
            {
                m_Layer = m_Screen.Layer;
                m_GoTextBox.layer = m_Layer;
                // A solid half-transparent blue background replaces the screen's depth-only clear.
                m_GoScreen.GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
                m_GoScreen.GetComponent<Camera>().backgroundColor = new Color(0.0f, 0.0f, 1.0f, 0.5f);

                foreach(UnityEngine.Object o in Obj)
                {
                    // An empty FontName takes the first font found; otherwise the first whose
                    // asset name contains it is used.
                    if (o.name.Contains(s_FontName) || s_FontName == String.Empty)
                    {
                        tk2dFontData FontData = o as tk2dFontData;
                        m_TextBox.m_TextMesh.font = FontData;
                        m_TextBox.m_TextMesh.text = m_ErrorMessage;
                        m_TextBox.m_TextMesh.scale = new Vector3(0.18f, 0.18f, 1.0f);
                        m_GoTextBox.GetComponent<Renderer>().material = FontData.material;
                        m_TextBox.m_TextMesh.anchor = TextAnchor.UpperLeft;
                        m_TextBox.m_TextMesh.Init(true);
                        m_IsInitialized = true;
                        
                        // デバッグコンソールの強制表示
                        if( KGFDebugGUI.itsInstance != null )
                        {
                            KGFDebugGUI.itsInstance.itsDataModuleGUILogger.itsVisible = true;
                        }

                        break;
                    }
                }
            }
        }

        // The button is polled every frame; Fire1 must be released once after the screen opens
        // before a press dismisses it.
        if(!Input.GetButton("Fire1"))
        {
            m_bFireReleased = true;
        }
        if(m_bFireReleased && Input.GetButton("Fire1"))
        {
            // A fatal error never returns to the game; the manager stays blocked until the
            // application quits.
            if(!m_bFatal)
            {
                CLogicManager.Instance.BlockManager(false);
                CLogicManager.Instance.RemoveLogic(this);
            }
            else
            {
                CUnityUtils.ApplicationQuit();
            }
        }

        base.OnUpdate();
    }

    /// <summary>
    /// 終了時
    /// </summary>
    public override void OnEnd()
    {
        base.OnEnd();
    }

    /// <summary>
    /// 使用するフォント名
    /// </summary>
    static String s_FontName = String.Empty;
}
