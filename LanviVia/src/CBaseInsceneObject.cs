using System;

/// <summary>
/// Binding of an in-scene dialog, character or effect entry to its scene component. CSceneObject
/// already binds by stored scene and path and refetches on a scene change, so nothing is added.
/// </summary>
[Serializable]
public class CBaseInsceneObject<T> : CSceneObject<T> where T : UnityEngine.Object
{
}
