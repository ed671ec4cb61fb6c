/*
 * A scene object over any Unity object that, after base handling, turns SystemEnabled off on every
 * scene change.
 */
using System;
using UnityEngine;

[Serializable]
public class CSceneItem : CSceneObject<UnityEngine.Object>
{
    public CSceneItem()
    {
    }

    #region implemented abstract members of CBaseObject

    public override void OnSceneChanged()
    {
        base.OnSceneChanged();

        SystemEnabled = false;
    }

    #endregion
}
