/*
 * Provides a singleton 2D camera that turns scroll movement by its own Z rotation before the
 * smooth-scroll base class applies it, so dragging follows the rotated view.
 */
using UnityEngine;

/// <summary>
/// 2DIsometricカメラクラス
/// </summary>
public class CCamera2DIsometric : CCamera2DSmooth
{
    /// <summary>
    /// シングルトンインスタンスの取得
    /// </summary>
    public static CCamera2DIsometric Instance
    {
        get
        {
            // Created on first access: the shared Unity camera is set up, this component is added
            // to its object, and the camera position and the stored third-axis Y are reset to
            // zero.
            if (m_instance == null)
            {
                CCamera2D.InitCamera(out CCamera2D.m_instanceUnityCamera);

                // CCameraを追加
                m_instance = CCamera2D.m_instanceUnityCamera.gameObject.AddComponent<CCamera2DIsometric>();
                m_instance.SetCameraPosition(Vector2.zero);
                CCamera2D.m_fPositionDim3_Y = 0.0f;
            }

            return m_instance;
        }
    }

    /// <summary>
    /// 回転情報の取得、設定
    /// </summary>
    public Vector3 Rotation
    {
        get { return m_vRotation; }
        set { m_vRotation = value; }
    }

    /// <summary>
    /// インスタンスの初期化
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// カメラ位置計算
    /// </summary>
    /// <param name="_positionDiff">位置変化量</param>
    protected override void CalcScrollingCameraPosition(Vector2 _positionDiff)
    {
        Vector2 tempPositionDiff = PositionTargetValue;
        // Rotates the scroll step about Z; with Rotation.z = 90 a step of (1, 0) becomes (0, 1).
        _positionDiff = Quaternion.Euler(0, 0, m_vRotation.z)  * _positionDiff;

        // 基底クラスを呼ぶ
        base.CalcScrollingCameraPosition(_positionDiff);
    }

    /// <summary>
    /// 2D座標の移動量取得
    /// </summary>
    /// <returns>世界座標上の移動量</returns>
    public Vector2 GetCurrentScrollDeltaWorldPosition()
    {
        if (CInputManager.Instance == null)
        {
            return new Vector2(0, 0);
        }

        // Scales the input delta by the CCamera2D singleton's OrthoSize over 100, then rotates it;
        // with OrthoSize 500 an input delta of (10, 0) gives (50, 0) before rotation.
        Vector3 _vDelta3D = CInputManager.Instance.CurrentScrollDeltaPosition * (CCamera2D.Instance.OrthoSize / 100.0f);
        _vDelta3D = Quaternion.Euler(0, 0, m_vRotation.z) * _vDelta3D;
        return new Vector2(_vDelta3D.x, _vDelta3D.y);
    }

    private static CCamera2DIsometric m_instance = null;
    protected Vector3 m_vRotation;
}
