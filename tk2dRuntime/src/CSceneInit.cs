using UnityEngine;

/// <summary>
/// シーン用初期化クラス
/// </summary>
public class CSceneInit : MonoBehaviour
{
    /// <summary>
    /// 初期化処理
    /// </summary>
    private void Awake()
    {
    }
}
