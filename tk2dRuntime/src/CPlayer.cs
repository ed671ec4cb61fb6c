using UnityEngine;

/// <summary>
/// プレイヤークラス
/// </summary>
public class CPlayer
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
	public CPlayer()
	{

	}
}
