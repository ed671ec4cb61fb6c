/*
 * Defines an overridable set of asset-database operations: GUID and path lookups, refresh, asset
 * creation and deletion, prefab lookup and replacement, dirty marking and pause. Every base
 * version does nothing and returns an empty string, false or null, so a caller holding this type
 * gets inert results unless a subclass overrides the methods.
 */
using System;
using UnityEngine;

public class CDralaviaAssetDBAccessBase
{
	public CDralaviaAssetDBAccessBase()
	{
	}
	
	/// <summary>
	/// The empty string, not null, is the no-result value for every string-returning method here,
	/// so a null check alone will not catch a missing result.
	/// </summary>
	public virtual string GUIDToAssetPath( string aGUID )
	{
		return string.Empty;
	}
	
	public virtual string GetAssetPath( UnityEngine.Object aObject )
	{
		return string.Empty;
	}
	
	public virtual string AssetPathToGUID( string aAssetPath )
	{
		return string.Empty;
	}
	
	public virtual void AssetDataBaseRefresh()
	{
	}
	
	public virtual string GenerateUniqueAssetPath( string _s )
	{
		return string.Empty;
	}
	
	public virtual bool DeleteAsset( string _Asset )
	{
		return false;
	}
	
	/// <summary>
	/// Finds the valid upload prefab instance root.
	/// </summary>
	public virtual UnityEngine.GameObject FindValidUploadPrefabInstanceRoot( UnityEngine.GameObject _go )
	{
		return null;
	}
	
	public virtual UnityEngine.Object GetPrefabParent( UnityEngine.GameObject _go )
	{
		return null;
	}
	
	public virtual UnityEngine.GameObject ReplacePrefab( UnityEngine.GameObject _go0, UnityEngine.Object _TargetPrefab, int _Options )
	{
		return null;
	}
	
	public virtual void CreateAsset( UnityEngine.Object _asset, string _path )
	{
	}
	
	public virtual void SetDirty( UnityEngine.Object _Object )
	{
	}
	
	public virtual void SetPause( bool _bPause )
	{
	}
}
