/*
 * Holds the list of main locations, each with one main scene plus lists of sub and closeup scenes.
 * It keeps each of these registered with the base data handler through AddObject and RemoveObject,
 * so adding and removing should go through this class to keep the list and the registrations in
 * step. DoAfterSerialize registers everything in the list at once. Traversals and
 * GetLocationFromName go location by location in list order, visiting the main scene, then the sub
 * scenes, then the closeup scenes.
 */
using System.Collections.Generic;
using UnityEngine;

public class CLocationDataHandler : CBaseDataHandler
{
    /// <summary>
    /// Unity-serialized list of main locations; entries that reach it without AddLocation are
    /// registered by DoAfterSerialize.
    /// </summary>
    [SerializeField]
    private List<CLocationMain> m_Locations = new List<CLocationMain>();

    // methods with delegates:

    public void ForeachLocation(string _locMainSceneFileName, System.Action<CLocationBase> _action)
    {
        // A null or empty name does nothing. Every location whose scene file matches is visited,
        // not just the first.
        if (string.IsNullOrEmpty(_locMainSceneFileName) == true) return;

        foreach (var loc in m_Locations)
        {
            if (loc.m_szSceneFile == _locMainSceneFileName)
            {
                _action(loc.m_MainScene);
                foreach (var sublocs in loc.m_SubScenes) _action(sublocs);
                foreach (var closeup in loc.m_CloseupScenes) _action(closeup);
            }
        }
    }

    public void ForeachLocation(System.Action<CLocationBase> _action)
    {
        foreach (var loc in m_Locations)
        {
            _action(loc.m_MainScene);
            foreach (var sublocs in loc.m_SubScenes) _action(sublocs);
            foreach (var closeup in loc.m_CloseupScenes) _action(closeup);
        }
    }

    // base data handler

    public override void DoAfterSerialize()
    {
        // Registers the same set of objects that AddLocation, AddSubLocation and
        // AddCloseupLocation register one by one.
        foreach (var loc in m_Locations)
        {
            AddObject(loc);
            AddObject(loc.m_MainScene);

            foreach (var subLoc in loc.m_SubScenes)
                AddObject(subLoc);
            foreach (var closeLoc in loc.m_CloseupScenes)
                AddObject(closeLoc);
        }
    }

    /// <summary>
    /// The base handler runs first, then each main location in list order.
    /// </summary>
    public override void OnSceneChanged()
    {
        base.OnSceneChanged();
        foreach (var loc in m_Locations)
        {
            loc.OnSceneChanged();
        }
    }

    /// <summary>
    /// Same order as OnSceneChanged: base first, then every main location with the new location
    /// name.
    /// </summary>
    public override void OnLocationChanged(string _newLocation)
    {
        base.OnLocationChanged(_newLocation);
        foreach (var loc in m_Locations)
        {
            loc.OnLocationChanged(_newLocation);
        }
    }

    // getters

    public int NumLocations { get { return m_Locations.Count; } }
    /// <summary>
    /// Each main location counts once, plus its sub and closeup counts. A location with 2 subs and
    /// 1 closeup, next to one with none, gives 4 + 1 = 5.
    /// </summary>
    public int OverallLocations
    {
        get
        {
            int _numLocations = 0;
            foreach (var loc in m_Locations)
            {
                _numLocations += loc.NumCloseupLocations;
                _numLocations += loc.NumSubLocations;
                ++_numLocations;
            }
            return _numLocations;
        }
    }

    public void AddLocation()
    {
        CLocationMain loc = new CLocationMain();
        // The new location is appended at the end, so its index is NumLocations - 1 afterwards.
        m_Locations.Add(loc);
        AddObject(loc);
        AddObject(loc.m_MainScene);
    }

    public void AddSubLocation(CLocationMain _loc)
    {
        if (_loc == null) return;
        // Only a location already in the list gets a child; for any other location IndexOf gives
        // -1 and nothing happens. The new child is registered right away.
        int idx = m_Locations.IndexOf(_loc);
        if (idx >= m_Locations.Count || idx < 0) return;

        CLocationBase sublocation = new CLocationBase();
        m_Locations[idx].m_SubScenes.Add(sublocation);
        AddObject(sublocation);
    }

    public void AddCloseupLocation(CLocationMain _loc)
    {
        if (_loc == null) return;
        int idx = m_Locations.IndexOf(_loc);
        if (idx >= m_Locations.Count || idx < 0) return;

        CLocationBase sublocation = new CLocationBase();
        m_Locations[idx].m_CloseupScenes.Add(sublocation);
        AddObject(sublocation);
    }

    /// <summary>
    /// Unregisters the location, its main scene and every sub and closeup scene. The child lists
    /// themselves are left on the removed object.
    /// </summary>
    public void RemoveLocation(CLocationMain _loc)
    {
        if (_loc == null) return;

        m_Locations.Remove(_loc);
        RemoveObject(_loc);
        RemoveObject(_loc.m_MainScene);
        foreach (var require in _loc.m_SubScenes)
            RemoveObject(require);
        foreach (var requires in _loc.m_CloseupScenes)
            RemoveObject(requires);
    }

    public void RemoveSubLocation(CLocationMain _loc, CLocationBase _locBase)
    {
        // Both arguments must be non-null and the location must be in the list. The child is then
        // taken out of the sub list and unregistered.
        if (_loc == null || _locBase == null) return;
        int idx = m_Locations.IndexOf(_loc);
        if (idx >= m_Locations.Count || idx < 0) return;

        m_Locations[idx].m_SubScenes.Remove(_locBase);
        RemoveObject(_locBase);
    }

    public void RemoveClosupLocation(CLocationMain _loc, CLocationBase _locCloseup)
    {
        // Same rules as RemoveSubLocation, applied to the closeup list.
        if (_loc == null || _locCloseup == null) return;
        int idx = m_Locations.IndexOf(_loc);
        if (idx >= m_Locations.Count || idx < 0) return;

        m_Locations[idx].m_CloseupScenes.Remove(_locCloseup);
        RemoveObject(_locCloseup);
    }

    public CLocationMain GetLocation(int _idx)
    {
        // Out-of-range indexes give null instead of throwing.
        if (_idx < 0 || _idx >= m_Locations.Count) return null;
        return m_Locations[_idx];
    }

    /// <summary>
    /// Matches on the scene file, not on a location name, and returns the first match or null.
    /// </summary>
    public CLocationMain GetMainLocationFromSceneFileName(string _sceneFileName)
    {
        if(string.IsNullOrEmpty(_sceneFileName))
            return null;

        foreach (var loc in m_Locations)
        {
            if (loc.m_szSceneFile == _sceneFileName)
            {
                return loc;
            }
        }
        return null;
    }

    /// <summary>
    /// Checks only main scene names. IsSubLocation and IsClosupLocation check the child lists, and
    /// IsChildLocation combines those two.
    /// </summary>
    public bool IsMainLocation(string _locName)
    {
        if (string.IsNullOrEmpty(_locName)) return false;
        foreach (var loc in m_Locations)
        {
            if (loc.m_MainScene.m_LocationName == _locName)
                return true;
        }
        return false;
    }

    public bool IsSubLocation(string _locName)
    {
        if (string.IsNullOrEmpty(_locName)) return false;
        foreach (var loc in m_Locations)
        {
            foreach (var subLoc in loc.m_SubScenes)
            {
                if (subLoc.m_LocationName == _locName)
                    return true;
            }
        }
        return false;
    }

    public bool IsClosupLocation(string _locName)
    {
        if (string.IsNullOrEmpty(_locName)) return false;
        foreach (var loc in m_Locations)
        {
            foreach (var closeLoc in loc.m_CloseupScenes)
            {
                if (closeLoc.m_LocationName == _locName)
                    return true;
            }
        }
        return false;
    }

    public bool IsChildLocation(string _locName)
    {
        if (string.IsNullOrEmpty(_locName)) return false;
        return IsSubLocation(_locName) || IsClosupLocation(_locName);
    }

    /// <summary>
    /// Names come in traversal order, with duplicates and null or empty names kept as they are.
    /// </summary>
    public List<string> GetLocationNames()
    {
        List<string> locNames = new List<string>();
        foreach (var loc in m_Locations)
        {
            locNames.Add(loc.m_MainScene.m_LocationName);
            foreach (var subLoc in loc.m_SubScenes)
            {
                locNames.Add(subLoc.m_LocationName);
            }
            foreach (var closeLoc in loc.m_CloseupScenes)
            {
                locNames.Add(closeLoc.m_LocationName);
            }
        }
        return locNames;
    }

    /// <summary>
    /// A name used by several scenes resolves to the first in traversal order, so a main scene wins
    /// over its own children.
    /// </summary>
    public CLocationBase GetLocationFromName(string _name)
    {
        if (string.IsNullOrEmpty(_name)) return null;
        foreach (var loc in m_Locations)
        {
            if (loc.m_MainScene.m_LocationName == _name)
                return loc.m_MainScene;
            foreach (var subLoc in loc.m_SubScenes)
            {
                if (subLoc.m_LocationName == _name)
                    return subLoc;
            }
            foreach (var closeLoc in loc.m_CloseupScenes)
            {
                if (closeLoc.m_LocationName == _name)
                    return closeLoc;
            }
        }
        return null;
    }

}
