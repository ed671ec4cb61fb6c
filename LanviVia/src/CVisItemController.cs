using UnityEngine;
using LanviVia;

public class CVisItemController
{
    /// <summary>
    /// Controlls visibility of all SceneItems and InSceneEffects. DisableTrigger will disable collision,
    /// box2d, trigger action in collects
    /// </summary>
    /// <param name="_uid"></param>
    /// <param name="_bEnabled"></param>
    public static void ControllVisItem(int _uid, bool _bEnabled, bool _bDisableTrigger)
    {
        CSceneItem itm = CBaseDataHandler.GetDataObjectByUIDOrNull<CSceneItem>(_uid);

        if (itm != null)
        {
            // The same uid is checked as both an item and an effect, and both are applied if both
            // exist.
            ControllVisItem(itm, _bEnabled, _bDisableTrigger);
        }

        CInsceneEffect effect = CBaseDataHandler.GetDataObjectByUIDOrNull<CInsceneEffect>(_uid);
        if (effect != null)
        {
            ControllVisEffectInternal(effect, _bEnabled, _bDisableTrigger);
        }
    }

    /// <summary>
    /// Controlls SceneItem Visibility, see definition for ControllVisItem(uid,...)
    /// </summary>
    /// <param name="_itm"></param>
    /// <param name="_bEnabled"></param>
    public static void ControllVisItem(CSceneItem _itm, bool _bEnabled, bool _bDisableTrigger)
    {
        if (_itm != null)
        {
            ControllVisItemInternal(_itm, _bEnabled, _bDisableTrigger);
        }
    }

    public static void ControllVisEffect(CInsceneEffect _effect, bool _bEnabled, bool _bDisableTrigger)
    {
        if (_effect != null)
        {
            ControllVisEffectInternal(_effect, _bEnabled, _bDisableTrigger);
        }
    }

    private static void ControllVisItemInternal(CSceneItem _itm, bool _bEnabled, bool _bDisableTrigger)
    {
        if (_itm == null)
            return;

        _itm.SystemEnabled = _bEnabled;
        _itm.Enabled = _bEnabled;

        if (_itm is CSceneCollect)
        {
            (_itm as CSceneCollect).SetCollisionEnabledRecursive(!_bDisableTrigger);
            // disabling trigger will disable collider collision as well.
        }
        else
        {
            _itm.SetCollisionEnabled(!_bDisableTrigger);
        }
    }

    private static void ControllVisEffectInternal(CInsceneEffect _effect, bool _bEnabled, bool _bDisableTrigger)
    {
        if (_effect == null)
            return;
        _effect.SystemEnabled = _bEnabled;
        _effect.Enabled = _bEnabled;
        _effect.SetCollisionEnabled(!_bDisableTrigger);
    }
}
