/*
 * Provides stateless static helpers for a Unity game that uses 2D Toolkit sprites. The helpers
 * walk and search transform hierarchies by name, tag or component type, and switch objects,
 * renderers, colliders and layers. They hit-test screen points against objects and convert between
 * screen, viewport, GUI and world coordinates, clamping input to the camera's pixel rectangle
 * first. They also compute projectile trajectories, build quad meshes, flip and tint tk2d sprites,
 * and write or read vectors and colors through CUtils streams. Methods that take no camera use
 * Camera.main. The trajectory helpers multiply elapsed time by a speed factor before any physics
 * is applied.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System;
using System.Collections.Generic;

/// <summary>
/// Holds only static methods and two enums, so nothing is shared between calls.
/// </summary>
public class CUnityUtils
{
    /// <summary>
    /// Selects the plane a generated quad lies in: Horizontal puts vertices in the XZ plane with y
    /// = 0, and Vertical puts them in the XY plane with z = 0.
    /// </summary>
    public enum Orientation
    {
        Horizontal,
        Vertical
    }

    /// <summary>
    /// For CreateMesh, names the point of the rectangle that ends up at the mesh's local origin;
    /// Center leaves the rectangle centred on it.
    /// </summary>
    public enum AnchorPoint { TopLeft, TopHalf, TopRight, RightHalf, BottomRight, BottomHalf, BottomLeft, LeftHalf, Center }
    
    #region Objects
    /// <summary>
    /// Returns the owning GameObject once per destroyed component, so an object carrying two N
    /// components appears twice in the list. Object.Destroy is deferred to the end of the frame, so
    /// the components still exist when this returns.
    /// </summary>
    public static List<GameObject> RemoveScripts<N>(GameObject _parent) where N: Component
    {
        List< GameObject > ObjectsWithScript = new List<GameObject>();
        if (_parent == null)
        {
            return ObjectsWithScript;
        }

        // Without includeInactive, GetComponentsInChildren searches only active objects, so N
        // components under inactive children are neither removed nor reported.
        Component[] comps = _parent.GetComponentsInChildren<N>();
        for (int i = 0; i < comps.Length; i++)
        {
            ObjectsWithScript.Add(comps[i].gameObject);
            GameObject.Destroy(comps[i]);
        }
        return ObjectsWithScript;
    }

    /// <summary>
    /// Returns null, not an empty array, when _parent is null. Callers such as DeactivateScripts
    /// and SetSpritesVertexColor check for that. The root object is included in the search, but
    /// inactive descendants are not.
    /// </summary>
    public static M[] GetScripts<M>(GameObject _parent) where M : Component
    {
        M[] comps = null;
        if (_parent != null)
        {
            comps = _parent.GetComponentsInChildren<M>();
        }

        return comps;
    }

    /// <summary>
    /// Wraps a single name to ignore into a list; children whose name matches are skipped together
    /// with their whole subtree.
    /// </summary>
    public static List<U> GetScripts<U>(Transform _parent, string _ignoreObjectName) where U : Component, new()
    {
        List<string> ignoreStrList = new List<string>();
        ignoreStrList.Add(_ignoreObjectName);
        return GetScripts<U>(_parent, ignoreStrList);
    }

    public static List<U> GetScripts<U>(Transform _parent, List<string> _ignoreObjectName) where U : Component, new()
    {
        return GetScripts<U>(_parent, _ignoreObjectName, new List<U>());
    }

    /// <summary>
    /// Walks depth-first and adds the parent's own U, taken with GetComponent so only the first per
    /// object counts, before visiting its children in order. The ignore list is checked only
    /// against children, never against the root passed in. Inactive children are visited too,
    /// because Transform.GetChild does not filter them. The same _List is appended to and returned.
    /// </summary>
    public static List<U> GetScripts<U>(Transform _parent, List<string> _ignoreObjectName, List<U> _List) where U : Component, new()
    {
        U c = _parent.GetComponent<U>();
        if (c != null)
        {
            _List.Add(c);
        }

        for (int i = 0; i < _parent.transform.childCount; ++i)
        {
            if (_ignoreObjectName == null || !_ignoreObjectName.Contains(_parent.transform.GetChild(i).name))
            {
                GetScripts<U>(_parent.transform.GetChild(i), _ignoreObjectName, _List);
            }
        }
        return _List;
    }

    /// <summary>
    /// Disables every V behaviour on the object and its active descendants; a null object gives a
    /// null array and nothing happens.
    /// </summary>
    public static void DeactivateScripts<V>(GameObject _object) where V : MonoBehaviour
    {
        MonoBehaviour[] comps = GetScripts<V>(_object);
        if (comps != null)
            foreach (var comp in comps)
            {
                comp.enabled = false;
            }
    }

    /// <summary>
    /// Does a linear scan with Unity's == operator; a null array counts as not containing the
    /// object.
    /// </summary>
    public static bool ContainsArrayElement<X>(ref X[] _array, X _Object) where X : MonoBehaviour
    {
        if (_array == null)
        {
            return false;
        }

        for (int i = 0; i < _array.Length; ++i)
        {
            if (_array[i] == _Object)
            {
                return true;
            }
        }

        return false;
    }
    
    /// <summary>
    /// Loads every GameObject asset under the Resources path and keeps only those whose root has an
    /// A component. The first pass nulls out rejected entries and counts survivors; the second pass
    /// copies survivors in load order into an exactly sized array. For example, five loaded prefabs
    /// of which two lack A give an array of three.
    /// </summary>
    public static GameObject[] GetResourcesGameObjects<A>(string _Path) where A : MonoBehaviour
    {
        UnityEngine.Object[] MyObjects = Resources.LoadAll(_Path, typeof(GameObject));
        int OMyObjectsCount = MyObjects.Length;

        for (int Index = 0; Index < MyObjects.Length; ++Index)
        {      
            // Looks only on the prefab's root object, not on its children.
            object MyScript = ((GameObject)MyObjects[Index]).GetComponent<A>();
            MonoBehaviour MyComp = MyScript as MonoBehaviour;
            if (null == MyComp)
            {
                MyObjects[Index] = null;
                OMyObjectsCount--;                
            }
        }

        GameObject[] MyGO = new GameObject[OMyObjectsCount];
        int OMyGOCount = 0;
        for (int Index = 0; Index < MyObjects.Length; ++Index)
        {
            if (MyObjects[Index] != null)
            {
                MyGO[OMyGOCount] = (GameObject)MyObjects[Index];
                OMyGOCount++;
            }   
        }        

        CDralaviaDebug.Log("GetResourcesGameObjects: " + MyGO.Length);
        return MyGO;
    }

    /// <summary>
    /// Takes the second-to-last '/'-separated segment of Application.dataPath, which ends in the
    /// Assets folder, so "/a/b/Proj/Assets" yields "Proj". Returns an empty string if the path has
    /// fewer than two segments.
    /// </summary>
    public static string GetUnityProjectName()
    {
        string projectName = "";

        string proj = Application.dataPath;
        string[] projectPath = proj.Split('/');
        if (projectPath != null && projectPath.Length >= 2)
            projectName = projectPath[projectPath.Length - 2];

        return projectName;
    }

    /// <summary>
    /// does no instanciating
    /// </summary>
    /// <param name="_name"></param>
    /// <param name="_orthoSize"></param>
    /// <param name="_depth"></param>
    /// <returns></returns>
    public static Camera CreateOrthoMainCamera(string _name, float _orthoSize, float _depth)
    {
        // An existing main camera is returned as is, and none of the requested size, depth or name
        // is applied to it.
        if (Camera.main != null)
            return Camera.main;
                            
        GameObject cam = new GameObject(_name);
        Camera newMainCamera = cam.AddComponent<Camera>();
        // Placing the camera at z = -500 with its default forward along +z keeps objects near z =
        // 0 in front of it.
        cam.transform.position = new Vector3(0.0f, 0.0f, -500.0f);
        newMainCamera.orthographic = true;
        newMainCamera.orthographicSize = _orthoSize;
        newMainCamera.tag = "MainCamera";
        newMainCamera.depth = _depth;
        // Clearing only depth leaves the colour buffer from cameras drawn earlier, so this camera
        // draws on top of them by depth order.
        newMainCamera.clearFlags = CameraClearFlags.Depth;
        return newMainCamera;
    }

    /// <summary>
    /// Returns true only for a touch that is in its Began phase, has a tap count of exactly 1, and
    /// hits the object or one of its descendants as judged with Camera.main.
    /// </summary>
    public static bool CheckGameobjectTouch(GameObject _object)
    {
        int touchCount = Input.touchCount;
        for (int i = 0; i < touchCount; ++i)
        {
            Touch touch = Input.GetTouch(i);
            if (HitTest(_object.transform, touch.position))
            {
                if (touch.phase == TouchPhase.Began && touch.tapCount == 1)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public static bool HitTest(Transform _object, Vector3 _position)
    {
        return HitTest(_object, _position, "");
    }
    
    /// <summary>
    /// This function checks, whether a element is touched. 
    /// </summary>
    /// <param name="_object"></param>
    /// <param name="_position"></param>
    /// <returns></returns>
    public static bool HitTest(Transform _object, Vector3 _position, string _ignoreObjectName)
    {
        return HitTest(_object, _position, _ignoreObjectName, Camera.main);
    }

    public static bool HitTest(Transform _object, Vector3 _position, Camera _camera)
    {
        return HitTest(_object, _position, "", _camera);
    }

    /// <summary>
    /// Casts one physics ray from the camera through the clamped screen point. If it hits anything,
    /// the result depends only on whether that hit is _object or a descendant not under a child
    /// named _ignoreObjectName. So another collider in front blocks the test, and the fallback
    /// below does not run. Only when the physics ray hits nothing at all are the object's own
    /// colliders tested one by one.
    /// </summary>
    public static bool HitTest(Transform _object, Vector3 _position, string _ignoreObjectName, Camera _camera)
    {
        if (_camera == null)
        {
            CDralaviaDebug.LogError("HitTest: Camera null");
            return false;
        }

        RaycastHit hit;
        if (PhysicsRaycastTest(_position, out hit, _camera))
        {
            if (hit.transform == _object || ContainsChild(_object, hit.transform, _ignoreObjectName))
            {
                return true;
            }
        }
        else
        {
            // fallback

            Ray ray = _camera.ScreenPointToRay(ClampCameraViewRect(_camera, _position));

            // Moves the ray start to z = -200 so that it begins in front of colliders placed
            // around z = 0, whatever the camera's near plane gives.
            ray.origin = new Vector3(ray.origin.x, ray.origin.y, -200.0f);

            // Collects Collider components in the object's hierarchy, skipping children with the
            // ignored name and their subtrees. Collider.Raycast then tests each collider alone,
            // regardless of what else lies in between.
            List<Collider> colliders = GetScripts<Collider>(_object.transform, _ignoreObjectName);
            if (colliders != null && colliders.Count > 0)
            {
                RaycastHit h;
                foreach (var col in colliders)
                {
                    if (col != null && col.Raycast(ray, out h, float.MaxValue))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }
    
    /// <summary>
    /// Builds the ray from the clamped screen position, so points outside the camera's pixel
    /// rectangle are pulled to its edge before casting. A null camera reports no hit with a default
    /// RaycastHit.
    /// </summary>
    private static bool PhysicsRaycastTest(Vector3 _position, out RaycastHit _hit, Camera _camera)
    {
        if (_camera == null)
        {
            _hit = new RaycastHit();
            return false;
        }

        Ray ray = _camera.ScreenPointToRay(ClampCameraViewRect(_camera, _position));

        bool result = Physics.Raycast(ray, out _hit);
        
        return result;
    }
    
    // checks, whether a child is in parent.
    public static bool ContainsChild(Transform _parent, Transform _child, string _ignoreObjectName)
    {
        if (_parent != null && _child != null)
        {
            for (int i = 0; i < _parent.childCount; ++i)
            {
                var t = _parent.GetChild(i);
                
                if (_ignoreObjectName != null && _ignoreObjectName != "" && t.name == _ignoreObjectName)
                    continue;

                if (t == _child)
                    return true;

				// check sub elements of child
                if (ContainsChild(t, _child, _ignoreObjectName))
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// GetComponentsInChildren returns an empty array rather than null when no colliders exist, so
    /// the result is true for any non-null object, including one without colliders.
    /// </summary>
    public static bool SetAllColliderTriggerFlag(GameObject _object, bool _isTrigger)
    {
        if (_object == null)
            return false;

        Collider[] colliders = _object.GetComponentsInChildren<Collider>();
        if (colliders != null)
        {
            foreach (var c in colliders)
            {
                c.isTrigger = _isTrigger;
            }
            return true;
        }
        return false;
    }
    #endregion
    #region Sprites
    /// <summary>
    /// Walks the object and all its descendants, including inactive ones. Reading Renderer.material
    /// gives each renderer its own material instance, so the colour change does not reach other
    /// objects that share the material.
    /// </summary>
    public static void SetVertexColor(GameObject _obj, Color _color)
    {
        if (_obj != null)
        {
            Renderer myRenderer = _obj.GetComponent<Renderer>();

            if (myRenderer != null)
            {
                myRenderer.material.color = _color;
            }

            if (_obj.transform.childCount > 0)
            {
                for (int i = 0; i < _obj.transform.childCount; ++i)
                {
                    SetVertexColor(_obj.transform.GetChild(i).gameObject, _color);
                }
            }
        }
    }

    private static tk2dSprite[] GetSprites(GameObject _object)
    {
        return GetScripts<tk2dSprite>(_object);
    }

    /// <summary>
    /// Sets the tk2d sprite colour, not a material colour, on every sprite on the object and its
    /// active descendants; a null object does nothing.
    /// </summary>
    public static void SetGameObjectSpritesColor(GameObject _object, Color _color)
    {
        tk2dSprite[] sprite = CUnityUtils.GetScripts<tk2dSprite>(_object);
        SetSpritesVertexColor(sprite, _color);
    }

    public static void SetSpritesVertexColor(tk2dSprite[] _sprites, Color _color)
    {
        if (_sprites != null)
        {
            foreach (tk2dSprite c in _sprites)
            {
                SetSpriteVertexColor(c, _color);
            }
        }
    }

    public static void SetSpriteVertexColor(tk2dSprite _sprite, Color _color)
    {
        if (_sprite != null)
        {
            // set the color of the sprite
            _sprite.color = _color;
        }
    }

    /// <summary>
    /// Turns the renderer of every tk2d sprite on active objects in the hierarchy on or off. The
    /// GameObjects stay active, so scripts keep running.
    /// </summary>
    public static void SetGameObjectSpritesVisible(GameObject _object, bool _active)
    {
        tk2dSprite[] sprites = GetScripts<tk2dSprite>(_object);

        // iterate all sprites of the gameobject
        if (sprites != null)
        {
            foreach (tk2dSprite s in sprites)
            {
                ((Component)s).GetComponent<Renderer>().enabled = _active;
            }
        }

        // trailRenderer muss aktiv bleiben, da sonst der schweif noch angezeigt bleibt:
        TrailRenderer[] particles = GetScripts<TrailRenderer>(_object);
        if (particles != null)
        {
            foreach (TrailRenderer s in particles)
            {
                // The component's own transform and GameObject are those of the trail, so this
                // toggles the trail object's own renderer.
                Transform sprite = s.GetComponent<Renderer>().transform;
                sprite.GetComponent<Renderer>().enabled = _active;
            }
        }
    }
    /// <summary>
    /// Workaround for missing TK2D function
    /// Needed when TK2Text changes because that is not pixel perfect
    /// </summary>
    /// <param name="_gameobject"></param>
    public static void MakePixelPerfect(GameObject _gameobject)
    {
        // Calls MakePixelPerfect on each tk2d sprite on the object and its active descendants; a
        // null object throws.
        tk2dSprite[] sprites =_gameobject.GetComponentsInChildren<tk2dSprite>();

        foreach (tk2dSprite sprite in sprites)
        {
            sprite.MakePixelPerfect();
        }
    }

    // if the gameobject has more than one sprite, then the value is set to the middle of all sprites
    public static void SetSpriteGameObjectCenterPosition(GameObject _gameobject)
    {
        // For each sprite, its centre is the AnchorOffset when that is non-zero on x or y.
        // Otherwise the centre of a BoxCollider on the same object is used, and a sprite with
        // neither contributes nothing.
        List<Vector3> centerInSpriteList = new List<Vector3>();

        tk2dSprite[] sprites = _gameobject.GetComponentsInChildren<tk2dSprite>();
        foreach (tk2dSprite tk2ds in sprites)
        {
            if (tk2ds != null)
            {
                if (tk2ds.AnchorOffset.x != 0 || tk2ds.AnchorOffset.y != 0)
                {
                    centerInSpriteList.Add(tk2ds.AnchorOffset);
                }
                else
                {
                    BoxCollider box = ((Component)tk2ds).gameObject.GetComponent<BoxCollider>();
                    if (box != null)
                    {
                        centerInSpriteList.Add(box.center);
                    }
                }
            }
        }

        Vector3 middle = new Vector3();

        // middle
        foreach (Vector3 current in centerInSpriteList)
        {
            middle = middle + current;
        }

        // no sprite gave a center: nothing to move by
        if (centerInSpriteList.Count == 0)
        {
            return;
        }

        // middle
        middle.x = middle.x / centerInSpriteList.Count;
        // Only x is averaged: y and z are cleared, so the object moves only horizontally. For
        // example, centres at x = 2 and x = 4 give a middle of 3, and localPosition.x drops by 3.
        middle.y = 0;
        middle.z = 0;

        _gameobject.transform.localPosition -= middle;
    }

    /// <summary>
    /// Searches the current collection's sprite definitions by exact name. If several share the
    /// name, the last one wins, because the loop does not stop at a match. With no match, spriteId
    /// stays unchanged and false is returned.
    /// </summary>
    public static bool ChangeSpriteSameCollection(tk2dSprite _Sprite, string _NewTexturename)
    {
        tk2dSpriteCollectionData collectionData = _Sprite.collection;
        int TextureIndex = -1;
        for (int Index = 0; Index < collectionData.spriteDefinitions.Length; Index++)
        {
            if (collectionData.spriteDefinitions[Index].name == _NewTexturename)
            {
                TextureIndex = Index;
            }
        }

        if (TextureIndex >= 0)
        {
            _Sprite.spriteId = TextureIndex;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Builds one quad from four vertices and two triangles. Because offset is minus half the size,
    /// each vertex reduces to x*size.x and y*size.y, so the quad spans 0..size from the object's
    /// pivot instead of being centred. For size (4, 2) the corners lie at x 0 or 4 and at y (or z
    /// when Horizontal) 0 or 2.
    /// </summary>
    public static GameObject CreatePlane(Vector2 _size, Vector3 _position, string name, Orientation _orientation)
    {
        GameObject plane = new GameObject(name);
        plane.transform.position = _position;
        Vector2 offset = new Vector2(-_size.x / 2, -_size.y / 2);
        MeshFilter meshFilter = (MeshFilter)plane.AddComponent(typeof(MeshFilter));
        plane.AddComponent(typeof(MeshRenderer));
        Mesh m = null;
        if (m == null)
        {
            m = new Mesh();
            m.name = plane.name;

            int hCount2 = 2;
            int vCount2 = 2;

            int numTriangles = (hCount2 - 1) * (vCount2 - 1) * 6;
            int numVertices = hCount2 * vCount2;

            Vector3[] vertices = new Vector3[numVertices];
            Vector2[] uvs = new Vector2[numVertices];

            int[] triangles = new int[numTriangles];

            int index = 0;
            float uvFactorX = 1.0f / (hCount2 - 1);
            float uvFactorY = 1.0f / (vCount2 - 1);

            float scaleX = _size.x;
            float scaleY = _size.y;

            for (float y = 0.0f; y < vCount2; y++)
            {
                for (float x = 0.0f; x < hCount2; x++)
                {
                    if (_orientation == Orientation.Horizontal)
                    {
                        vertices[index] = new Vector3(x * scaleX - _size.x / 2f - offset.x, 0, y * scaleY - _size.y / 2f - offset.y);
                    }
                    else
                    {
                        vertices[index] = new Vector3(x * scaleX - _size.x / 2f - offset.x, y * scaleY - _size.y / 2f - offset.y, 0);
                    }

                    // Vertex and UV indices run row by row, index = y*2 + x, with UVs 0 or 1 on
                    // each axis.
                    uvs[index++] = new Vector2(x * uvFactorX, y * uvFactorY);
                }
            }

            index = 0;
            for (int y = 0; y < 1; y++)            
            {
                for (int x = 0; x < 1; x++)
                {
                    // Vertex indices 0,2,1 and 2,3,1 form the quad: bottom-left, top-left,
                    // bottom-right, then top-left, top-right, bottom-right.
                    triangles[index] = (y * hCount2) + x;
                    triangles[index + 1] = ((y + 1) * hCount2) + x;
                    triangles[index + 2] = (y * hCount2) + x + 1;

                    triangles[index + 3] = ((y + 1) * hCount2) + x;
                    triangles[index + 4] = ((y + 1) * hCount2) + x + 1;
                    triangles[index + 5] = (y * hCount2) + x + 1;

                    index += 6;
                }
            }

            m.vertices = vertices;
            m.uv = uvs;
            m.triangles = triangles;
            m.RecalculateNormals();
        }
        // The mesh goes into sharedMesh, so the MeshFilter uses this exact Mesh and does not make
        // its own copy.
        meshFilter.sharedMesh = m;
        m.RecalculateBounds();

        return plane;
    }
    #endregion
    #region Objects and Scene
    /// <summary>
    /// When _Recursively is true, only _obj.SetActive is called. When it is false, the two-argument
    /// overload is used, which also writes the state into every descendant's own active flag.
    /// </summary>
    public static void SetGameObjectActive(GameObject _obj, bool _active, bool _Recursively)
    {
        if (_obj != null)
        {
            if (_Recursively == true)
            {
                _obj.SetActive(_active);
            }
            else
            {
                SetGameObjectActive(_obj, _active);
            }
        }
    }

    /// <summary>
    /// Writes the same active state into every descendant, not only the root. After deactivating
    /// and then reactivating, children that had been inactive beforehand are active too.
    /// </summary>
    public static void SetGameObjectActive(GameObject _obj, bool _active)
    {
        if (_obj != null)
        {
            _obj.SetActive(_active);
            if (_obj.transform.childCount > 0)
            {
                for (int i = 0; i < _obj.transform.childCount; ++i)
                {
                    SetGameObjectActive(_obj.transform.GetChild(i).gameObject, _active);
                }
            }
        }
    }

    public static void SetGameObjectHide(GameObject _obj)
    {
        if (_obj != null)
        {
            _obj.SetActive(false);
        }
    }

    /// <summary>
    /// Applies recursively to the whole hierarchy, inactive children included. Turning emission off
    /// stops new particles but lets particles already emitted finish their lifetime.
    /// </summary>
    public static void SetGameObjectVisible(GameObject _obj, bool _state)
    {
        if (_obj != null)
        {
            // stop partikel
            if (_obj.GetComponent<Renderer>() != null)
            {
                _obj.GetComponent<Renderer>().enabled = _state;
            }
                
            ParticleSystem ps = _obj.GetComponent<ParticleSystem>();
            if (ps != null)
            {
                var em = ps.emission;
                em.enabled = _state;
            }

            // trailRenderer muss aktiv bleiben, da sonst der schweif noch angezeigt bleibt:
            TrailRenderer trail = _obj.GetComponent<TrailRenderer>();
            if (trail != null)
            {
                trail.enabled = _state;
            }

            // do the same for all childs of the gameobject
            if (_obj.transform.childCount > 0)
            {
                for (int i = 0; i < _obj.transform.childCount; ++i)
                {
                    SetGameObjectVisible(_obj.transform.GetChild(i).gameObject, _state);
                }
            }
        }
    }

    /// <summary>
    /// Returns at once for objects that are not active in the hierarchy. Since children of an
    /// inactive object are also inactive in the hierarchy, whole inactive subtrees keep their
    /// renderer state.
    /// </summary>
    public static void SetGameObjectVisibleRenderer(GameObject _obj, bool _state)
    {
        if (_obj != null && _obj.activeInHierarchy)
        {
            // stop partikel
            Renderer r = _obj.GetComponent<Renderer>();
            if (r != null)
            {
                r.enabled = _state;
            }
            
            // do the same for all childs of the gameobject
            if (_obj.transform.childCount > 0)
            {
                for (int i = 0; i < _obj.transform.childCount; ++i)
                {
                    SetGameObjectVisibleRenderer(_obj.transform.GetChild(i).gameObject, _state);
                }
            }
        }
    }

    /// <summary>
    /// Searches descendants depth-first in child order and returns the first whose tag matches; the
    /// root's own tag is never checked. Throws on a null root.
    /// </summary>
    public static GameObject GetChildGameObjectWithTag(GameObject _gameobject, string _tag)
    {
        if (_gameobject.transform.childCount > 0)
        {
            for (int i = 0; i < _gameobject.transform.childCount; ++i)
            {
                GameObject child = _gameobject.transform.GetChild(i).gameObject;
                if (child.tag == _tag)
                {
                    return child;
                }
                else
                {
                    GameObject found = GetChildGameObjectWithTag(child, _tag);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Unlike GetChildGameObjectWithTag, tests the root itself and collects every match, appending
    /// in depth-first order. The list must already exist.
    /// </summary>
    public static void GetGameObjectsWithTag(GameObject _obj, string _tag, ref List<GameObject> _listGameobjects)
    {
        if (_obj != null)
        {
            if (_obj.tag == _tag)
            {
                _listGameobjects.Add(_obj);
            }
            if (_obj.transform.childCount > 0)
            {
                for (int i = 0; i < _obj.transform.childCount; ++i)
                {
                    GetGameObjectsWithTag(_obj.transform.GetChild(i).gameObject, _tag, ref _listGameobjects);
                }
            }
        }
    }

    public static void AddChild(Transform _parent, Transform _child)
    {
        // Assigning Transform.parent keeps the world position. Overwriting localPosition
        // afterwards puts the child exactly on the parent's origin, while rotation and scale keep
        // their world-preserving adjustment.
        _child.parent = _parent;
        _child.localPosition = Vector3.zero;
    }

    public static void AddChild(Transform _parent, Transform _child, Vector3 _localPosition)
    {
        _child.parent = _parent;
        _child.localPosition = _localPosition;
    }

    /// <summary>
    /// Returns the T on the first object named exactly _ObjectName, searching the root and then
    /// descendants depth-first. If that first match has no T, null is returned even if a later
    /// object of the same name has one.
    /// </summary>
    public static T FindScript<T>(GameObject _Parent, string _ObjectName)where T : Behaviour
    {
        GameObject go = FindGameObject(_Parent, _ObjectName);
        if (go != null)
        {
            return go.GetComponent<T>();
        }
        return null;
    }

    /// <summary>
    /// Starts with room for 16 results; the list grows as needed.
    /// </summary>
    public static List<T> FindScripts<T>(GameObject _Parent, string _ObjectName) where T : Behaviour
    {
        List<T> _Objects = new List<T>(16);
        FindScripts<T>(_Parent, _ObjectName, _Objects);
        return _Objects;
    }

    /// <summary>
    /// A null _ObjectName matches every object, so all T behaviours in the hierarchy are collected.
    /// Each object adds at most its first T, and results come in depth-first order.
    /// </summary>
    public static void FindScripts<T>(GameObject _Parent, string _ObjectName, List<T> _Objects) where T : Behaviour
    {
        if (_Parent != null && _Parent.transform != null)
        {
            // find element of parent itself
            if (_ObjectName == null || _Parent.name == _ObjectName)
            {
                T o = _Parent.GetComponent<T>();
                if (o != null)
                {
                    _Objects.Add(o);
                }
            }

            for (int i = 0; i < _Parent.transform.childCount; ++i)
            {
                Transform child = _Parent.transform.GetChild(i);
                if (child != null && child.gameObject != null)
                {
                    FindScripts<T>(child.gameObject, _ObjectName, _Objects);
                }
            }
        }
    }

    /// <summary>
    /// Compares names exactly and returns the first match in depth-first order, the root included;
    /// null if none matches or the root is null.
    /// </summary>
    public static GameObject FindGameObject(GameObject _Parent, string _ObjectName)
    {
        if (_Parent != null && _Parent.transform != null)
        {
            // find element of parent itself
            if (_Parent.name == _ObjectName)
            {
                return _Parent;
            }

            for (int i = 0; i < _Parent.transform.childCount; ++i)
            {
                Transform child = _Parent.transform.GetChild(i);
                if (child != null && child.gameObject != null)
                {
                    GameObject childObject = FindGameObject(child.gameObject, _ObjectName);
                    if (childObject != null)
                    {
                        return childObject;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Matches any object whose name contains _ObjectName as a case-sensitive substring, so "Btn"
    /// finds "PlayBtn". The root is tested first.
    /// </summary>
    public static GameObject FindGameObjectRelaxed(GameObject _Parent, string _ObjectName)
    {
        if (_Parent != null && _Parent.transform != null)
        {
            // find element of parent itself
            if (_Parent.name.Contains(_ObjectName))
            {
                return _Parent;
            }

            for (int i = 0; i < _Parent.transform.childCount; ++i)
            {
                Transform child = _Parent.transform.GetChild(i);
                if (child != null && child.gameObject != null)
                {
                    GameObject childObject = CUnityUtils.FindGameObjectRelaxed(child.gameObject, _ObjectName);
                    if (childObject != null)
                    {
                        return childObject;
                    }
                }
            }
        }
        return null;
    }

    #endregion
    #region Flip Gameobjects
    // vertical = Up - Down
    public static void FlipVerticalGameObject(Transform _objectTransform)
    {
        FlipGameObject(_objectTransform, false);
    }

    // horizontal = Left - Right
    public static void FlipHorizontalGameObject(Transform _objectTransform)
    {
        FlipGameObject(_objectTransform, true);
    }

    /// <summary>
    /// Mirrors the hierarchy about the object's own origin. First, each child's local x
    /// (horizontal) or y (vertical) is negated, and that child's subtree is flipped recursively.
    /// Only then is the object's own sprite flipped. Children with a zero coordinate on the chosen
    /// axis keep their position.
    /// </summary>
    private static void FlipGameObject(Transform _objectTransform, bool _horizontal)
    {
        // flip child-elements
        if (_objectTransform.childCount > 0)
        {
            for (int i = 0; i < _objectTransform.childCount; ++i)
            {
                Transform childTransform = _objectTransform.GetChild(i);

                // check for null children
                if (childTransform != null)
                {
                    // move the child local position according to its new position
                    if ((_horizontal ? childTransform.localPosition.x : childTransform.localPosition.y) != 0)
                    {
                        Vector3 posChild = childTransform.localPosition;
                        if (_horizontal)
                        {
                            posChild.x = posChild.x * -1;
                        }
                        else
                        {
                            posChild.y = posChild.y * -1;
                        }

                        childTransform.localPosition = posChild;
                    }

                    // flip also child elements of child
                    FlipGameObject(childTransform, _horizontal);
                }
            }
        }



        //get tk2dsprite and set its scale accordingly
        tk2dSprite sprite = ((Component)_objectTransform).GetComponent<tk2dSprite>();

        if (sprite != null)
        {
            // Plain sprites are mirrored by negating the matching component of tk2d's sprite
            // scale. Animated sprites are turned by pointing their transform's right axis the
            // other way instead: a right of (1,0,0) flipped horizontally becomes (-1,0,0), a 180
            // degree turn.
            if (sprite.GetType() != typeof(tk2dAnimatedSprite))
            {
                Vector3 scale = sprite.scale;
                if (_horizontal)
                {
                    scale.x = scale.x * -1;
                }
                else
                {
                    scale.y = scale.y * -1;
                }

                sprite.scale = scale;
            }
            else
            {
                Vector3 spriteRight = _objectTransform.right;
                if (_horizontal)
                {
                    spriteRight.x = spriteRight.x * -1;
                }
                else
                {
                    spriteRight.y = spriteRight.y * -1;
                }
                _objectTransform.right = spriteRight;
            }

            ((Component)sprite).transform.localPosition = (((Component)sprite).transform.localPosition - sprite.AnchorOffset);
        }
    }

    //flip all sprite objects, but not their tranform, also found in childs
    public static void FlipHorizontalSpriteObject(Transform _objectTransform)
    {
        // Flips only sprites and text meshes on the object itself, not those on its children.
        FlipHorizontalSpriteObject(_objectTransform, false);
    }

    /// <summary>
    /// Mirrors sprites and text meshes left to right without moving any transform positions. When
    /// _childs is true, components on active descendants are included. Text meshes always have
    /// their scale.x negated, even when their sprites are animated ones that rotate instead.
    /// </summary>
    public static void FlipHorizontalSpriteObject(Transform _objectTransform, bool _childs)
    {
        tk2dSprite[] sprites = null;
        if (_childs)
        {
            sprites = _objectTransform.GetComponentsInChildren<tk2dSprite>();
        }
        else
        {
            sprites = _objectTransform.GetComponents<tk2dSprite>();
        }

        if (sprites != null)
        {
            foreach (tk2dSprite sprite in sprites)
            {
                if (sprite.GetType() != typeof(tk2dAnimatedSprite))
                {
                    Vector3 scale = sprite.scale;
                    scale.x = scale.x * -1;
                    sprite.scale = scale;
                }
                else
                {
                    Vector3 spriteRight = ((Component)sprite).transform.right;
                    spriteRight.x = spriteRight.x * -1;
                    ((Component)sprite).transform.right = spriteRight;
                }
            }
        }

        {
            tk2dTextMesh[] texts = null;
            if (_childs)
            {
                texts = _objectTransform.GetComponentsInChildren<tk2dTextMesh>();
            }
            else
            {
                texts = _objectTransform.GetComponents<tk2dTextMesh>();
            }

            if (texts != null)
            {
                foreach (tk2dTextMesh txt in texts)
                {
                    Vector3 scale = txt.scale;
                    scale.x = scale.x * -1;
                    txt.scale = scale;
                }
            }
        }
    }

    /// <summary>
    /// Gives the root and every descendant the same layer, inactive children included.
    /// </summary>
    public static void SetLayerRecursive(GameObject _Parent, int _Layer)
    {
        if (_Parent == null)
            return;

        // set parent layer
        _Parent.layer = _Layer;

        if (_Parent != null && _Parent.transform != null)
        {
            for (int i = 0; i < _Parent.transform.childCount; ++i)
            {
                Transform child = _Parent.transform.GetChild(i);
                if (child != null && child.gameObject != null)
                {
                    SetLayerRecursive(child.gameObject, _Layer);
                }
            }
        }
    }

    //NOTE: also check the camera Rect.

    /// Changes the axes to reach the scale of -0.5 to +0.5 in each direction.
    public static Vector2 InputPositionToCustomViewPortPosition(Vector3 _inputPosition, Camera _camera)
    {
        _inputPosition = ClampCameraViewRect(_camera, _inputPosition);
        Vector3 viewPoint = _camera.ScreenToViewportPoint(_inputPosition);
        viewPoint += new Vector3(-0.5f, -0.5f, 0.0f);
        return viewPoint;
    }

    /// <summary>
    /// No clamping is applied here, so world points outside the view give values beyond -0.5..0.5.
    /// </summary>
    public static Vector2 WorldspacePositionToCustomViewPortPosition(Vector3 _position, Camera _camera)
    {
        Vector3 viewPoint = _camera.WorldToViewportPoint(_position);
        viewPoint += new Vector3(-0.5f, -0.5f, 0.0f);
        return viewPoint;
    }

    /// <summary>
    /// Flips y because GUI coordinates have their origin at the top left: on a screen 600 pixels
    /// high, a screen y of 100 becomes 500. Throws if there is no main camera.
    /// </summary>
    public static Vector2 GetGuiPosFromWorldspace(Vector3 _position)
    {
        Vector3 pos3 = Camera.main.WorldToScreenPoint(_position);
        Vector2 result = new Vector2(pos3.x, Screen.height - pos3.y);

        return result;
    }

    public static Vector2 GetGuiPosInViewportPointFromWorldspace(Vector3 _position)
    {
        Vector3 pos3 = Camera.main.WorldToViewportPoint(_position);
        Vector2 result = new Vector2(pos3.x, pos3.y);

        return result;
    }

    /// <summary>
    /// Clamps x, y and z to 0..1 before the conversion; z is the distance along the camera's
    /// forward axis, so it is limited to at most one unit.
    /// </summary>
    public static Vector2 GetWorldspacePosFromViewportPos(Vector3 _viewportPos)
    {
        _viewportPos = ClampCameraViewPortRect(Camera.main, _viewportPos);
        Vector3 pos3 = Camera.main.ViewportToWorldPoint(_viewportPos);
        Vector2 result = new Vector2(pos3.x, pos3.y);

        return result;
    }

    public static Vector3 GetMousePosInWorldspace()
    {
        return GetMousePosInWorldspace(Camera.main);
    }

    /// <summary>
    /// Uses the origin of the ray through the clamped mouse position, which lies on the camera's
    /// near plane, and zeroes z. With an orthographic camera this is the world x,y under the
    /// cursor. A null camera gives Vector3.zero.
    /// </summary>
    public static Vector3 GetMousePosInWorldspace(Camera _camera)
    {
        if (_camera == null)
        {
            return Vector3.zero;
        }

        Vector3 input = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);
        input = ClampCameraViewRect(_camera, input);

        Vector3 result = _camera.ScreenPointToRay(input).origin;
        result.z = 0;
        return result;
    }

    public static Vector2 GetInputPosInWorldspace(Vector2 _inputPosition)
    {
        return GetInputPosInWorldspace(_inputPosition, Camera.main);
    }

    /// <summary>
    /// Same conversion as GetMousePosInWorldspace, but for any screen position, and without the
    /// null-camera early return.
    /// </summary>
    public static Vector2 GetInputPosInWorldspace(Vector2 _inputPosition, Camera _camera)
    {
        Vector3 input = ClampCameraViewRect(_camera, _inputPosition);

        Vector3 result = _camera.ScreenPointToRay(input).origin;
        result.z = 0;
        return result;
    }

    /// <summary>
    /// Both points are flattened onto z = 0 before subtracting. If the mouse is exactly on
    /// startPos, Vector3.normalized returns the zero vector.
    /// </summary>
    public static Vector3 GetMouseDirectionVector(Vector3 startPos)
    {
        startPos.z = 0.0f;
        Vector3 direction = CUnityUtils.GetMousePosInWorldspace() - startPos;
        direction.z = 0;
        return direction.normalized;
    }
    #endregion
    #region Calculation
    public static Vector3 GetDirectionFromAngle(float _angle)
    {
        return GetDirectionFromAngle(_angle, false);
    }
    /// <summary>
    /// The angle is in degrees, counter-clockwise from +x: 60 gives (0.5, 0.866). Flipping mirrors
    /// it to (-0.5, 0.866).
    /// </summary>
    public static Vector3 GetDirectionFromAngle(float _angle, bool _flipped)
    {
        float agle = Mathf.Deg2Rad * _angle;
        Vector3 result = new Vector3(Mathf.Cos(agle), Mathf.Sin(agle), 0.0f).normalized;
        if (_flipped)
        {
            result.x = result.x * -1;
        }
        return result;
    }

    /// <summary>
    /// Solves _begin.y + t * _direction.y = yValue for t: a begin y of 2, direction y of 0.5 and
    /// target 5 give t = 6. A zero direction y gives infinity or NaN from float division rather
    /// than an exception.
    /// </summary>
    public static float GetLengthOfDirectionVectorToYValue(Vector3 _begin, Vector3 _direction, float yValue)
    {
        return ((yValue - _begin.y) / _direction.y);
    }

    /// <summary>
    /// returns the angle in 0-180 degree
    /// </summary>
    /// <param name="_direction"></param>
    /// <returns></returns>
    public static float GetAngleFromDirection(Vector3 _direction)
    {
        return GetAngleFromDirection(_direction, false);
    }

    public static float GetAngleFromDirection(Vector3 _direction, bool _flipped)
    {
        return GetAngleFromDirection(_direction, _flipped, false);
    }

    //flipped == angle to the lefthand side
    public static float GetAngleFromDirection(Vector3 _direction, bool _flipped, bool _negativeValues)
    {
        float sign = 1.0f;
        if (_negativeValues == true && _direction.y < 0.0f)
        {
            sign = -1.0f;
        }
        
        if (!_flipped)
        {
            return Vector3.Angle(Vector3.right, _direction) * sign;
        }
        else
        {
            return Vector3.Angle(Vector3.left, _direction) * sign;
        }
    }
    #endregion

    #region GUI
    ////
    //GUI
    ////
    //returns wether a point is in a gui element or not
    public static bool IsPointInGUIElement(Vector2 obj, Vector2 guiCenter, Vector2 guiSize)
    {
        float halfWidth = guiSize.x / 2.0f;
        float halfHeight = guiSize.y / 2.0f;

        if (obj.x >= guiCenter.x - halfWidth && obj.x <= guiCenter.x + halfWidth && obj.y >= guiCenter.y - halfHeight && obj.y <= guiCenter.y + halfHeight)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Converts a pixel count to a fraction of screen width: 200 pixels on an 800-pixel screen
    /// gives 0.25.
    /// </summary>
    public static float CalcGuiXPositionStep(float _pixel)
    {
        return _pixel/Screen.width;
    }

    public static float CalcGuiYPositionStep(float _pixel)
    {
        return _pixel/Screen.height;
    }

    /// <summary>
    /// Converts a physical distance in inches to pixels through Screen.dpi, then to world units via
    /// CGameGlobals.pixelPerUnit, and scales by the zoom. For example, 300 dpi and 0.5 inch give
    /// 150 pixels, which are then divided by pixelPerUnit. Screen.dpi is 0 when Unity cannot
    /// determine it, which makes the result 0.
    /// </summary>
    public static float CalcTargetTouchYOffset(float _zoomFactor, float _factorInch)
    {
        float realPixPerInch = Screen.dpi * _factorInch;
        float unityPixelPerUnit = realPixPerInch / CGameGlobals.pixelPerUnit;
        float final = unityPixelPerUnit * _zoomFactor;
        return final;
    }
    #endregion
    #region Particles
    /// <summary>
    /// Takes the longest duration plus start lifetime over all particle systems on the object and
    /// its active descendants. For example, systems with 2 + 1.5 and 1 + 3 seconds give 4. With no
    /// systems or a null object the result is 0.
    /// </summary>
    public static float ParticleGetTotaLifeTime(GameObject _object)
    {
        float length = 0.0f;
        float tempLength = 0.0f;
        ParticleSystem[] partSyss = CUnityUtils.ParticleGetParticleSystem(_object);
        if (partSyss != null)
        {
            for (int i = 0; i < partSyss.Length; ++i)
            {
                tempLength = partSyss[i].duration + partSyss[i].startLifetime;
                if (tempLength > length)
                {
                    length = tempLength;
                }
            }
        }
        
        return length;
    }

    public static ParticleSystem[] ParticleGetParticleSystem(GameObject _object)
    {
        ParticleSystem[] partSysst = null;
        // Unity's bool conversion treats both null and destroyed objects as false, and then null
        // is returned.
        if (_object)
        {
            partSysst = _object.GetComponentsInChildren<ParticleSystem>();
        }
        return partSysst;
    }

    #endregion

    /// <summary>
    /// The arena is a rectangle centred on ArenaPos. The left, right and bottom edges are widened
    /// by safetyDistance, and the top edge by a fixed 1000. All bounds are exclusive and z is
    /// ignored. For example, centre (0,0), size (100,50) and safety 10 accept x strictly between
    /// -60 and 60 and y strictly between -35 and 1025.
    /// </summary>
    public static bool CheckValidLevelPosition(Vector3 objPos, float safetyDistance, Vector2 ArenaSize, Vector2 ArenaPos)
    {
        Vector2 ArenaStart = ArenaPos - ArenaSize * 0.5f;
        Vector2 ArenaEnd = ArenaPos + ArenaSize * 0.5f;       

        if (objPos.x <= (ArenaStart.x - safetyDistance) ||
            objPos.x >= (ArenaEnd.x + safetyDistance) ||
            objPos.y <= (ArenaStart.y - safetyDistance) ||
            objPos.y >= (ArenaEnd.y + 1000))
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    #region Physics
    public static void ApplicationQuit()
    {
        // Application.Quit has no effect while running inside the editor.
        Application.Quit();
    }

    /// <summary>
    /// Multiplies the time by _fSpeedFactor, then applies constant acceleration: x gains vx*T +
    /// wind.x/2*T², and y gains vy*T - (g + wind.y)/2*T², so a positive wind y pulls down like
    /// gravity. For example, start (0,0), velocity (10,10), 1 s, g 9.8, factor 2 and no wind give T
    /// = 2, x = 20 and y = 0.4.
    /// </summary>
    public static Vector3 GetTrajectoryPosition(Vector3 _StartPos, Vector3 _StartVelocity, float _fSec, float _fGravity, float _fSpeedFactor, Vector2 _windAcc)
    {
        Vector3 result = _StartPos;
        _fSec = _fSec * _fSpeedFactor;
        result.x = result.x + ((_windAcc.x / 2) * (_fSec * _fSec) + _StartVelocity.x * _fSec);
        result.y = result.y + (_StartVelocity.y * _fSec - ((_fGravity + _windAcc.y) * 0.5f) * (_fSec * _fSec));
        // The clamp takes and returns a Vector2, so the returned z is always 0 whatever
        // _StartPos.z is, and x and y are limited to ±5000.
        result = ClampWorldspaceVector(result);
        return result;
    }

    /// <summary>
    /// Derivative of GetTrajectoryPosition with respect to the scaled time T. For example, velocity
    /// (10,10), 1 s, factor 2, g 9.8 and no wind give (10, -9.6).
    /// </summary>
    public static Vector3 GetTrajectoryVelocity(Vector3 _StartVelocity, float _fSec, float _fGravity, float _fSpeedFactor, Vector2 _windAcc)
    {
        _fSec = _fSec * _fSpeedFactor;
        Vector3 result = _StartVelocity;
        result.x = result.x + (_fSec * _windAcc.x);
        result.y = result.y - (_fSec * (_fGravity + _windAcc.y));

        return result;
    }

    /// <summary>
    /// Limits x and y separately to the square -5000..5000; values exactly at the bounds pass
    /// unchanged.
    /// </summary>
    public static Vector2 ClampWorldspaceVector(Vector2 _position)
    {
        if (_position.x > 5000)
        {
            _position.x = 5000;
        }
        if (_position.x < -5000)
        {
            _position.x = -5000;
        }
        if (_position.y > 5000)
        {
            _position.y = 5000;
        }
        if (_position.y < -5000)
        {
            _position.y = -5000;
        }

        return _position;
    }

    /// <summary>
    /// vector2 will be changed to be in screen bounds based on the camera.
    /// </summary>
    /// <param name="_position">position that should be in camera bounds. z is for camera distance at the forward axis of the camera.</param>
    /// <returns>_position clamped to bounds</returns>
    public static Vector3 ClampCameraViewRect(Camera _camera, Vector3 _position)
    {
        if (_camera == null)
            return _position;

        { // warning:! avoid the End frame conversion issue
            // The int casts truncate toward zero, so 12.7 becomes 12 and -0.5 becomes 0, before
            // the range checks run.
            _position.x = (int)_position.x;
            _position.y = (int)_position.y;
            _position.z = (int)_position.z;
        }

        if (_position.x < 0)
        {
            _position.x = 0;
        }
        else if (_position.x > _camera.pixelWidth)
        {
            _position.x = _camera.pixelWidth;
        }

        if (_position.y < 0)
        {
            _position.y = 0;
        }
        else if (_position.y > _camera.pixelHeight)
        {
            _position.y = _camera.pixelHeight;
        }

        // A screen-space z of 0 is raised to the near clip plane, for example 0.3, so that
        // screen-to-world conversions get a distance the camera can render.
        if (_position.z < _camera.nearClipPlane)
        {
            _position.z = _camera.nearClipPlane;
        }
        else if (_position.z > _camera.farClipPlane)
        {
            _position.z = _camera.farClipPlane;
        }

        return _position;
    }

    /// <summary>
    /// vector3 will be changed to be in screen bounds based on the camera.
    /// </summary>
    /// <param name="_position">position that should be in camera bounds. z is for camera distance at the forward axis of the camera.</param>
    /// <returns>_position clamped to bounds</returns>

    public static Vector3 ClampCameraViewPortRect(Camera _camera, Vector3 _position)
    {
        if (_camera == null)
        {
            return _position;
        }

        if (_position.x < 0)
        {
            _position.x = 0;
        }
        else if (_position.x > 1)
        {
            _position.x = 1;
        }

        if (_position.y < 0)
        {
            _position.y = 0;
        }
        else if (_position.y > 1)
        {
            _position.y = 1;
        }

        if (_position.z < 0)
        {
            _position.z = 0;
        }
        else if (_position.z > 1)
        {
            _position.z = 1;
        }

        return _position;
    }


    /// <summary>
    /// Gives the straight-line position along the start velocity after the scaled time, without any
    /// acceleration term.
    /// </summary>
    public static Vector3 GetTrajectoryLinePosition(Vector3 _StartPos, Vector3 _StartVelocity, float _fSec, float _fGravity, float _fSpeedFactor)
    {
        Vector3 result = _StartPos;
        _fSec = _fSec * _fSpeedFactor;
        result.x = result.x + (_StartVelocity.x * _fSec);
        result.y = result.y + (_StartVelocity.y * _fSec);
        return result;
    }

    /// <summary>
    /// Calculates the y value of the apex of the parabola.
    /// returns -1 when gravity is 0
    /// http://www.ehow.com/how_12084750_calculate-maximum-height-projectile.html
    /// </summary>
    /// <param name="_StartPos"></param>
    /// <param name="_StartVelocity"></param>
    /// <param name="_fAngle"></param>
    /// <param name="_fGravity"></param>
    /// <param name="_fSpeedFactor"></param>
    /// <param name="_windAcc"></param>
    /// <returns></returns>
    public static float GetTrajectoryYMax(Vector3 _StartPos, Vector3 _StartVelocity, float _fAngle, float _fGravity, float _fSpeedFactor, Vector2 _windAcc)
    {
        if (_fGravity == 0)
        {
            return -1;
        }
        
        float powVelocity = Vector3.Magnitude(_StartVelocity);

        // Uses the apex formula v^2*sin^2(a)/(2g), with gravity plus wind y in the denominator. The
        // result is -1 both for zero gravity and for a real apex at -1.
        float result = _StartPos.y +(Mathf.Pow(Mathf.Sin(Mathf.Deg2Rad * _fAngle), 2) * 0.5f) * ((powVelocity * powVelocity) / (_fGravity + _windAcc.y));

        return result;
    }

    /// <summary>
    /// Calculates the x value of the apex of the parabola.
    /// returns -1 when gravity is 0
    /// http://www.ehow.com/how_12084750_calculate-maximum-height-projectile.html
    /// </summary>
    /// <param name="_StartPos"></param>
    /// <param name="_StartVelocity"></param>
    /// <param name="_fAngle"></param>
    /// <param name="_fGravity"></param>
    /// <param name="_fSpeedFactor"></param>
    /// <returns></returns>
    public static float GetTrajectoryXForMaxY(Vector3 _StartPos, Vector3 _StartVelocity, float _fAngle, float _fGravity, float _fSpeedFactor)
    {
        if (_fGravity == 0)
        {
            return -1;
        }
        
        float powVelocity = Vector3.Magnitude(_StartVelocity);

        float result = _StartPos.x + (Mathf.Sin(2 * (Mathf.Deg2Rad * _fAngle)) * 0.5f) * ((powVelocity * powVelocity) / _fGravity);

        return result;
    }
        
    /// <summary>
    /// Berechnet die Y-PositionsKoordinate anhand der Eingabe der x-PositionsKoordinate
    /// such calc time by _xPos and return y-pos     
    /// </summary>
    /// <param name="_xPos"></param>
    /// <param name="_StartPos"></param>
    /// <param name="_StartVelocity"></param>
    /// <param name="_fGravity"></param>
    /// <param name="_fSpeedFactor"></param>
    /// <returns></returns>
    public static float GetTrajectoryYPosition(float _xPos, Vector3 _StartPos, Vector3 _StartVelocity, float _fGravity, float _fSpeedFactor, Vector2 _windAcc)
    {
        if (_StartVelocity.x == 0 || _fSpeedFactor == 0)
            return -1;

        float time = (Mathf.Abs(_StartPos.x - _xPos) / Mathf.Abs(_StartVelocity.x * _fSpeedFactor));

        return GetTrajectoryPosition(_StartPos, _StartVelocity, time, _fGravity, _fSpeedFactor, _windAcc).y;
    }


    /// <summary>
    /// Searches launch angles from angleMin upward in angleStepSize steps. It stops at the first
    /// angle whose required launch power, after dividing by powerMultiplicator and subtracting
    /// additionalPower, is finite and within 0..powerMax. It reports that angle and power, or false
    /// with both set to 0 when none qualifies. The target offset and angle bounds are first turned
    /// into a frame aligned with the acceleration.
    /// </summary>
    public static bool GetSpeedAndAngle(Vector2 delta, float angleMin, float angleMax, float angleStepSize, float additionalPower, float powerMax, float powerMultiplicator, Vector2 acceleration, out float angle, out float power)
    {
        //Find a whole circle 
        float EPSILON = 0.0001f;
        
        // newYAxis points against the acceleration. yAxisAngle is the angle whose sine is
        // -newYAxis.x and whose cosine matches newYAxis.y, chosen between asin and pi - asin.
        // Gravity (0,-10) gives 0 degrees; gravity (0,10) gives 180.
        Vector2 newYAxis = acceleration.normalized * -1; //Find y axis that is in line with gravity direction
        float yAxisAngle = 0.0f;
        float asinVelocity = Mathf.Asin(-1 * newYAxis.x);
        if (asinVelocity < 0) //here we do two check because of the absolut calc can be has precision fails ( Asin(-x) != -ASin(x) )
        {
            if(Mathf.Cos(asinVelocity +2*Mathf.PI) - newYAxis.y < EPSILON) //Cos(a +2*pi) is same as Cos(a)
                yAxisAngle = (asinVelocity + 2 * Mathf.PI);
            else
                yAxisAngle = Mathf.PI - asinVelocity; // Cos(a + pi) is same as -Cos(a)
        }
        else if (Mathf.Cos(asinVelocity) - newYAxis.y < EPSILON)
        {
            yAxisAngle = asinVelocity;
        }
        else
        {
            yAxisAngle = Mathf.PI - asinVelocity;
        }

        yAxisAngle = yAxisAngle * Mathf.Rad2Deg;

        //Rotate the delta vector into others koordinatensystem
        Func<Vector2, Vector2> rotatingOld = (Vector2 old) => { return new Vector2(old.x * newYAxis.y + old.y * (newYAxis.x), -old.x * newYAxis.x + old.y * newYAxis.y); };

        //Depending on data 
        delta = rotatingOld(delta);
        
        // Both bounds are shifted by the axis angle and wrapped down by 360 when above 180. The
        // flag remembers the wrap of the minimum so that it can be undone before the result is
        // returned.
        angleMin = angleMin + yAxisAngle;
        bool isMinAngleHigherThen180 = false;
        if (angleMin > 180)
        {
            angleMin = angleMin - 360;
            isMinAngleHigherThen180 = true;
        }
        angleMax = angleMax + yAxisAngle;         
        if (angleMax > 180)
        {
            angleMax = angleMax - 360;
        }

        power = 0;
        // Stopping below 90 degrees keeps cos above 0 and tan finite in the power formula.
        while (angleMin <= angleMax && angleMin < 90)
        {
            // Launch speed v = sqrt(g x² / (2 cos²θ (x tanθ - y))). For delta (10,0), gravity 10
            // and 45 degrees: 0.5*10*100 / (0.5*10) = 100, giving a speed of 10. With
            // multiplicator 1 and no additional power, 10 is returned.
            power =  Mathf.Sqrt(1 / 2f * acceleration.magnitude * delta.x * delta.x / (Mathf.Pow(Mathf.Cos(Mathf.Deg2Rad * angleMin), 2) * (delta.x * Mathf.Tan(Mathf.Deg2Rad * angleMin) - delta.y))) / powerMultiplicator - additionalPower;

            // Negative, oversized, infinite and NaN powers are rejected. NaN arises when x tanθ -
            // y is negative, which means the angle is too flat to reach the target.
            if (!(power < 0 || power > powerMax || power == float.NegativeInfinity || power == float.PositiveInfinity || float.IsNaN(power)))
            {
                break;
            }

            // Reset, so if the loop runs out the method returns false.
            power = 0;
            angleMin += angleStepSize;
        }

        if (power == 0)
        {
            angle = 0;
            return false;
        }

        if (isMinAngleHigherThen180 == true)
            angleMin +=360;

        // Undoes the frame shift and reduces the result modulo 360, so with downward gravity the
        // accepted search angle comes back unchanged.
        angle = (angleMin - yAxisAngle) % 360;
        return true;
    } 

    // wie lange soll die Bewegung dauern
    public static float GetTrajectoryTime(float _xPos, Vector3 _StartPos, Vector3 _StartVelocity, float _fGravity, float _fSpeedFactor)
    {
        if (_StartVelocity.x == 0 || _fSpeedFactor == 0)
            return -1;

        return (Mathf.Abs(_StartPos.x - _xPos) / Mathf.Abs(_StartVelocity.x * _fSpeedFactor));        
    }    

    // berechnet die x-PositionsKoordinate anhand der Eingabe einer y-PositionsKoordinate				
    public static float GetTrajectoryXPosition(float _yPos, Vector3 _StartPos, Vector3 _StartVelocity, float _fGravity, float _fSpeedFactor, Vector2 _windAcc)
    {
        // Worked case: start y 0, vy 10, g 10, no wind, factor 1 and a target y of 0 give p = 2
        // and q = 0, so t1 = 2 and t2 = 0. The x at time 2 is returned.
        if (_fGravity == 0)
            return -1;

        // Solves T^2 - p*T - q = 0 (GetTrajectoryPosition's y) for the scaled times T at which y
        // equals _yPos, divides them by _fSpeedFactor, and returns the x of the later root if it
        // is positive, otherwise the earlier one, otherwise 0. When the discriminant is negative,
        // both roots are NaN and the result is 0.
        float p = _StartVelocity.y / ((_fGravity + _windAcc.y) * 0.5f);
        float q = (_StartPos.y - _yPos) / ((_fGravity + _windAcc.y) * 0.5f);
        float t1 = (p * 0.5f + Mathf.Sqrt((p * p) * 0.25f + q)) / _fSpeedFactor;
        float t2 = (p * 0.5f - Mathf.Sqrt((p * p) * 0.25f + q)) / _fSpeedFactor;
        if (t1 > 0)
        {
            return GetTrajectoryPosition(_StartPos, _StartVelocity, t1, _fGravity, _fSpeedFactor, _windAcc).x;
        }
        if (t2 > 0)
        {
            return GetTrajectoryPosition(_StartPos, _StartVelocity, t2, _fGravity, _fSpeedFactor, _windAcc).x;
        }
        return 0;
    }

    #endregion
    #region Collision
    /// <summary>
    /// Tests each collider against the polyline of trajectory points. For every pair of distinct
    /// consecutive points, a ray is cast along the segment for its length. On selected segments,
    /// two more rays run parallel at ±stripWidth along the segment normal to widen the path. The
    /// first hit on any collider returns true. Null colliders are skipped.
    /// </summary>
    public static bool CheckForTrajectoryCollision(MeshCollider[] collider, Vector2[] trajectory)
    {
        if (trajectory == null || trajectory.Length == 0 || collider == null)
        {
            return false;
        }
        float stripWidth = 5;
        int castInterval = 3;

        foreach (var c in collider)
        {
            if (c == null)
                continue;

            Vector2 oldPoint = trajectory[0];

            for (int i = 1; i < trajectory.Length; i++)
            {
                Vector2 point = trajectory[i];
                // A repeated point is skipped without advancing oldPoint, so the next segment
                // starts from the last distinct point.
                if (point != oldPoint)
                {
                    //Ableitung des Bezierpunktes
                    Vector2 der = point - oldPoint;

                    //Normale des Bezierpunktes
                    Vector2 nor = new Vector2(der.y, -der.x);
                    nor.Normalize();

                    //Strekenstück des Bezierpunktes ortogonal zum Normalenvektor
                    Ray center = new Ray(oldPoint, der.normalized);

                    // Strips are cast when (i - 1) is a multiple of castInterval and castInterval
                    // points remain ahead. For 10 points, that happens at i = 1 and i = 4 but not
                    // at 7, because 7 + 3 is not below 10. Each strip reaches from oldPoint to the
                    // point castInterval - 1 ahead.
                    bool checkStripe = ((i - 1) % castInterval == 0 && i + castInterval < trajectory.Length);
                    Ray stripLeft = new Ray();
                    Ray stripRight = new Ray();
                    float stripLenght = 0;
                    if (checkStripe)
                    {
                        Vector2 stripDer = trajectory[i + castInterval - 1] - oldPoint;
                        stripLenght = stripDer.magnitude;
                        // Ray normalises its direction, so each strip ray is limited by
                        // stripLenght, not by the vector's own length.
                        stripLeft = new Ray(oldPoint + nor * stripWidth, stripDer);
                        stripRight = new Ray(oldPoint - nor * stripWidth, stripDer);


                        // Debug.DrawRay only draws lines in the Scene view for one second and does
                        // not affect the result.
                        Debug.DrawRay(stripLeft.origin, stripLeft.direction * stripLenght, Color.gray, 1f, false);
                        Debug.DrawRay(stripRight.origin, stripRight.direction * stripLenght, Color.gray, 1f, false);
                    }

                    float direvationLenght = der.magnitude;
                    if (direvationLenght < 1)
                        direvationLenght = 1;
                    Debug.DrawRay(oldPoint, der, Color.red, 0.5f);
                    Debug.DrawRay(oldPoint, der, Color.red, 1f, false);

                    RaycastHit hit;

                    // Collider.Raycast tests only this collider, and the 2D points become rays in
                    // the z = 0 plane.
                    if ((checkStripe && (c.Raycast(stripRight, out hit, stripLenght) || c.Raycast(stripLeft, out hit, stripLenght)))
                        ||
                        c.Raycast(center, out hit, der.magnitude))
                    {
                        return true;
                    }
                    oldPoint = point;
                }
            }
        }

        return false;
    }
    #endregion

    #region String
    /// <summary>
    /// Returns the text after the last _splitChar: "level_03" with '_' gives "03". Split always
    /// returns at least one element, so a string without the character comes back whole, and one
    /// ending with it gives an empty string. A null string throws.
    /// </summary>
    public static string GetPostfix(string _string, char _splitChar)
    {
        string result = "";

        string[] splitName = _string.Split(new char[] { _splitChar });
        if (splitName != null && splitName.Length > 0)
        {
            result = splitName[splitName.Length - 1];
        }

        return result;
    }
    #endregion

    #region PlaneCreation
    /// <summary>
    /// Defaults to one cell, UV scale 1, centre anchor and the XY plane.
    /// </summary>
    public static Mesh CreateMesh(float _Width, float _Height)
    {
        return CUnityUtils.CreateMesh(_Width, _Height, 1, 1, 1f, 1f, CUnityUtils.AnchorPoint.Center, CUnityUtils.Orientation.Vertical);
    }

    public static Mesh CreateMesh(float _Width, float _Height, int _WidthSegments, int _HeightSegments, float _UvScaleU, float _UvScaleV)
    {
        return CUnityUtils.CreateMesh(_Width, _Height, _WidthSegments, _HeightSegments, _UvScaleU, _UvScaleV, CUnityUtils.AnchorPoint.Center, CUnityUtils.Orientation.Vertical);
    }

    public static Mesh CreateMeshUVScale(float _Width, float _Height, float _UvScaleU, float _UvScaleV)
    {
        return CUnityUtils.CreateMesh(_Width, _Height, 1, 1, _UvScaleU, _UvScaleV, CUnityUtils.AnchorPoint.Center, CUnityUtils.Orientation.Vertical);
    }

    /// <summary>
    /// Builds a grid of _WidthSegments by _HeightSegments cells. Each vertex is placed at its grid
    /// step minus half the size minus the anchor offset, so the named anchor point lands on the
    /// local origin. With width 4, height 2 and TopLeft, x runs 0..4 and y runs -2..0. Both segment
    /// counts must be at least 1, or the step sizes become infinite.
    /// </summary>
    public static Mesh CreateMesh(float _Width, float _Height, int _WidthSegments, int _HeightSegments, float _UvScaleU, float _UvScaleV, CUnityUtils.AnchorPoint _Anchor, CUnityUtils.Orientation _Orientation)
    {
        Vector2 offset = Vector2.zero;
        Mesh mesh;

        switch (_Anchor)
        {
            case AnchorPoint.TopLeft:
                offset = new Vector2(-(_Width / 2f), _Height / 2f);
                break;
            case AnchorPoint.TopHalf:
                offset = new Vector2(0, _Height / 2f);
                break;
            case AnchorPoint.TopRight:
                offset = new Vector2(_Width / 2f, _Height / 2f);
                break;
            case AnchorPoint.RightHalf:
                offset = new Vector2(_Width / 2f, 0);
                break;
            case AnchorPoint.BottomRight:
                offset = new Vector2(_Width / 2f, -(_Height / 2f));
                break;
            case AnchorPoint.BottomHalf:
                offset = new Vector2(0, -(_Height / 2f));
                break;
            case AnchorPoint.BottomLeft:
                offset = new Vector2(-(_Width / 2f), -(_Height / 2f));
                break;
            case AnchorPoint.LeftHalf:
                offset = new Vector2(-(_Width / 2f), 0);
                break;
            case AnchorPoint.Center:
            default:
                offset = Vector2.zero;
                break;
        }

        mesh = new Mesh();

        // A grid of n cells along an axis needs n + 1 vertices along it, and each cell takes 6
        // triangle indices.
        int hCount2 = _WidthSegments + 1;
        int vCount2 = _HeightSegments + 1;

        int numTriangles = _WidthSegments * _HeightSegments * 6;
        int numVertices = hCount2 * vCount2;

        Vector3[] vertices = new Vector3[numVertices];
        Vector2[] uvs = new Vector2[numVertices];

        int[] triangles = new int[numTriangles];

        int index = 0;
        float uvFactorX = 1.0f / _WidthSegments;
        float uvFactorY = 1.0f / _HeightSegments;

        float scaleX = _Width / _WidthSegments;
        float scaleY = _Height / _HeightSegments;

        for (float y = 0.0f; y < vCount2; y++)
        {
            for (float x = 0.0f; x < hCount2; x++)
            {
                if (_Orientation == Orientation.Horizontal)
                {
                    vertices[index] = new Vector3(x * scaleX - _Width / 2f - offset.x, 0, y * scaleY - _Height / 2f - offset.y);
                }
                else
                {
                    vertices[index] = new Vector3(x * scaleX - _Width / 2f - offset.x, y * scaleY - _Height / 2f - offset.y, 0);
                }
                // UVs run from 0 to the UV scale on each axis, so a scale of 2 repeats a texture
                // twice when its wrap mode is Repeat.
                uvs[index++] = new Vector2(x * uvFactorX * _UvScaleU, y * uvFactorY * _UvScaleV);
            }
        }

        index = 0;
        for (int y = 0; y < _HeightSegments; y++)
        {
            for (int x = 0; x < _WidthSegments; x++)
            {
                // Vertices are indexed row by row as y*hCount2 + x. With 2 by 1 segments, hCount2
                // is 3, and cell (1,0) uses indices 1,4,2 and 4,5,2.
                triangles[index] = (y * hCount2) + x;
                triangles[index + 1] = ((y + 1) * hCount2) + x;
                triangles[index + 2] = (y * hCount2) + x + 1;

                triangles[index + 3] = ((y + 1) * hCount2) + x;
                triangles[index + 4] = ((y + 1) * hCount2) + x + 1;
                triangles[index + 5] = (y * hCount2) + x + 1;

                index += 6;
            }
        }

        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.triangles = triangles;

        // Normals are computed from the triangles; the default Vertical orientation gives normals
        // along the z axis.
        mesh.RecalculateNormals();

        return mesh;
    }
    #endregion

    /// <summary>
    /// Returns true when Unity reports any carrier or local-area reachability.
    /// </summary>
    public static bool getNetworkAvailable()
    {
        return (Application.internetReachability != NetworkReachability.NotReachable); 
    }

    /// <summary>
    /// Divides the mouse position by the screen size to give 0..1 on each axis; z keeps
    /// Input.mousePosition's z.
    /// </summary>
    public static Vector3 GetMousePosNormalized()
    {
        Vector3 position = Input.mousePosition;
        position.x = position.x / Screen.width;
        position.y = position.y / Screen.height;

        return position;
    }

    /// <summary>
    /// Rescales mouse pixels into the GUI manager's virtual resolution, which is twice the
    /// half-size it returns. On a 1920-pixel-wide screen with a virtual width of 1024, a mouse x of
    /// 960 becomes 512.
    /// </summary>
    public static Vector3 GetMousePosInWorldspaceNormalizedToGuiScreen()
    {
        Vector3 position = Input.mousePosition;
        Vector2 vr = CGuiManager.Instance.GetVirtualResolutionHalf() * 2.0f;
        position.x = position.x * vr.x;
        position.y = position.y * vr.y;

        position.x = position.x / Screen.width;
        position.y = position.y / Screen.height;

        return position;
    }

    /// <summary>
    /// The index must be below Input.touchCount; Input.GetTouch throws otherwise.
    /// </summary>
    public static Vector3 GetTouchPosNormalized(int _TouchIdx)
    {
        Vector3 position = Input.GetTouch(_TouchIdx).position;
        position.x = position.x / Screen.width;
        position.y = position.y / Screen.height;

        return position;
    }

    public static Vector3 GetTouchPosNormalizedToGuiScreen(int _TouchIdx)
    {
        Vector3 position = Input.GetTouch(_TouchIdx).position;
        Vector2 vr = CGuiManager.Instance.GetVirtualResolutionHalf() * 2.0f;
        position.x = position.x * vr.x;
        position.y = position.y * vr.y;

        position.x = position.x / Screen.width;
        position.y = position.y / Screen.height;

        return position;
    }

    /// <summary>
    /// Applies the same virtual-resolution scaling to the touch's movement since the previous frame
    /// instead of to its position.
    /// </summary>
    public static Vector3 GetTouchDeltaNormalizedToGuiScreen(int _TouchIdx)
    {
        Vector3 position = Input.GetTouch(_TouchIdx).deltaPosition;
        Vector2 vr = CGuiManager.Instance.GetVirtualResolutionHalf() * 2.0f;
        position.x = position.x * vr.x;
        position.y = position.y * vr.y;

        position.x = position.x / Screen.width;
        position.y = position.y / Screen.height;

        return position;
    }

    #region Streams (LoadAndSave)
    /// <summary>
    /// Components are written as floats in x, y order through CUtils. ReadFromStreamVector2 reads
    /// them back in the same order.
    /// </summary>
    public static void WriteToStream(Stream _Stream, Vector2 _Value)
    {
        CUtils.WriteToStream(_Stream, _Value.x);
        CUtils.WriteToStream(_Stream, _Value.y);
    }

    public static void WriteToStream(Stream _Stream, Vector3 _Value)
    {
        CUtils.WriteToStream(_Stream, _Value.x);
        CUtils.WriteToStream(_Stream, _Value.y);
        CUtils.WriteToStream(_Stream, _Value.z);
    }

    public static void WriteToStream(Stream _Stream, Vector4 _Value)
    {
        CUtils.WriteToStream(_Stream, _Value.x);
        CUtils.WriteToStream(_Stream, _Value.y);
        CUtils.WriteToStream(_Stream, _Value.z);
        CUtils.WriteToStream(_Stream, _Value.w);
    }

    /// <summary>
    /// Channels are written in r, g, b, a order to match ReadFromStreamColor.
    /// </summary>
    public static void WriteToStream(Stream _Stream, Color _Value)
    {
        CUtils.WriteToStream(_Stream, _Value.r);
        CUtils.WriteToStream(_Stream, _Value.g);
        CUtils.WriteToStream(_Stream, _Value.b);
        CUtils.WriteToStream(_Stream, _Value.a);
    }

    /// <summary>
    /// Arrays are written as an int count followed by the elements. A null array is written as
    /// count 0, so it reads back as an empty array, not null.
    /// </summary>
    public static void WriteToStream(Stream _Stream, Vector2[] _Value)
    {
        if (_Value != null)
        {
            CUtils.WriteToStream(_Stream, _Value.Length);
            for (int i = 0; i < _Value.Length; ++i)
		    {
			    WriteToStream(_Stream, _Value[i]);
		    }
        }
        else
        {
            CUtils.WriteToStream(_Stream, 0);
        }
	}

    public static void WriteToStream(Stream _Stream, Vector3[] _Value)
    {
        if (_Value != null)
        {
            CUtils.WriteToStream(_Stream, _Value.Length);
            for (int i = 0; i < _Value.Length; ++i)
            {
                WriteToStream(_Stream, _Value[i]);
            }
        }
        else
        {
            CUtils.WriteToStream(_Stream, 0);
        }
	}

	public static void WriteToStream(Stream _Stream, Vector4[] _Value)
	{
        if (_Value != null)
        {
            CUtils.WriteToStream(_Stream, _Value.Length);
            for (int i = 0; i < _Value.Length; ++i)
            {
                WriteToStream(_Stream, _Value[i]);
            }
        }
        else
        {
            CUtils.WriteToStream(_Stream, 0);
        }
	}


	public static void WriteToStream(Stream _Stream, Color[] _Value)
	{
        if (_Value != null)
        {
            CUtils.WriteToStream(_Stream, _Value.Length);
            for (int i = 0; i < _Value.Length; ++i)
            {
                WriteToStream(_Stream, _Value[i]);
            }
        }
        else
        {
            CUtils.WriteToStream(_Stream, 0);
        }
	}

	public static Vector2 ReadFromStreamVector2(Stream _Stream)
	{
        Vector2 Value = new Vector2(CUtils.ReadFromStreamFloat(_Stream), CUtils.ReadFromStreamFloat(_Stream));
		return Value;
	}

	public static Vector3 ReadFromStreamVector3(Stream _Stream)
	{
        // C# evaluates arguments left to right, so the three floats are read as x, y and z in the
        // order WriteToStream(Vector3) wrote them. The Vector4's w of 0 is dropped on conversion
        // to Vector3.
        Vector4 Value = new Vector4(CUtils.ReadFromStreamFloat(_Stream), CUtils.ReadFromStreamFloat(_Stream), CUtils.ReadFromStreamFloat(_Stream));
		return Value;
	}

	public static Vector4 ReadFromStreamVector4(Stream _Stream)
	{
        Vector4 Value = new Vector4(CUtils.ReadFromStreamFloat(_Stream), CUtils.ReadFromStreamFloat(_Stream), CUtils.ReadFromStreamFloat(_Stream), CUtils.ReadFromStreamFloat(_Stream));
		return Value;
	}

	public static Color ReadFromStreamColor(Stream _Stream)
	{
        Color Value = new Color(CUtils.ReadFromStreamFloat(_Stream), CUtils.ReadFromStreamFloat(_Stream), CUtils.ReadFromStreamFloat(_Stream), CUtils.ReadFromStreamFloat(_Stream));
		return Value;
	}
   
    public static Vector2[] ReadFromStreamVector2Array(Stream _Stream)
	{
		// The count comes from the stream itself; a negative count makes the array allocation
		// throw an OverflowException.
		int Count = CUtils.ReadFromStreamInt(_Stream);
		Vector2[] Value = new Vector2[Count];
		for (int i = 0; i < Count; ++i)
		{
			Value[i] = ReadFromStreamVector2(_Stream);
		}
		return Value;
	}

	public static Vector3[] ReadFromStreamVector3Array(Stream _Stream)
	{
		int Count = CUtils.ReadFromStreamInt(_Stream);
		Vector3[] Value = new Vector3[Count];
		for (int i = 0; i < Count; ++i)
		{
			Value[i] = ReadFromStreamVector3(_Stream);
		}
		return Value;
	}

	public static Vector4[] ReadFromStreamVector4Array(Stream _Stream)
	{
		int Count = CUtils.ReadFromStreamInt(_Stream);
		Vector4[] Value = new Vector4[Count];
		for (int i = 0; i < Count; ++i)
		{
			Value[i] = ReadFromStreamVector4(_Stream);
		}
		return Value;
	}

	public static Color[] ReadFromStreamColorArray(Stream _Stream)
	{
		int Count = CUtils.ReadFromStreamInt(_Stream);
		Color[] Value = new Color[Count];
		for (int i = 0; i < Count; ++i)
		{
			Value[i] = ReadFromStreamColor(_Stream);
		}
		return Value;
    }
	#endregion

    /// <summary>
    /// Normalises a random direction from the unit square and scales it, so the point lies
    /// _Distance away from the start. If both random values were 0, the normalised vector is zero
    /// and the start point itself is returned.
    /// </summary>
    public static Vector2 GetRandomPoint(Vector2 _StartPos, float _Distance)
    {
        Vector2 posDir = new Vector2(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
        return _StartPos + _Distance * posDir.normalized; //StartPos+Dir*length
    }

    #region Sort
    /// <summary>
    /// Sorts in place and keeps the order of equal items, because an element moves only while the
    /// comparer returns a positive value. For example, [3,1,2] becomes [1,3,2] and then [1,2,3].
    /// The cost grows quadratically with the list length.
    /// </summary>
    public static void InsertionSort<T>(IList<T> _List, Comparison<T> _Comparer)
    {
        if (_List == null)
        {
            throw new ArgumentNullException("list");
        }
        if (_Comparer == null)
        {
            throw new ArgumentNullException("comparison");
        }
        int count = _List.Count;
        for (int i = 1; i < count; i++)
        {
            T item = _List[i];
            int j = i - 1;
            while ((j >= 0) && ((_Comparer(_List[j], item)) > 0))
            {
                _List[j + 1] = _List[j];
                j--;
            }
            _List[j + 1] = item;
        }
    }
    #endregion

    #region Scene Debug
    /// <summary>
    /// A null or destroyed GameObject gives the text "null".
    /// </summary>
    public static string GetNameHierarchy(GameObject _GameObject)
    {
        if (_GameObject)
        {
            return GetNameHierarchy(_GameObject.GetComponent<Transform>());
        }
        return "null";
    }

    /// <summary>
    /// Builds a path such as "/Root/Child/Leaf" from the top of the hierarchy; a null transform
    /// gives just "/".
    /// </summary>
    public static string GetNameHierarchy(Transform _Transform)
    {
        System.Text.StringBuilder Name = new System.Text.StringBuilder(256);
        Name.Append('/');
        if (_Transform)
        {
            GetNameHierarchy(_Transform, Name);
        }
        return Name.ToString();
    }

    /// <summary>
    /// Recurses to the top parent first, so names are appended from the root downward with '/'
    /// between them.
    /// </summary>
    private static void GetNameHierarchy(Transform _Transform, System.Text.StringBuilder _SB)
    {
        Transform Parent = _Transform.parent;
        if (Parent)
        {
            GetNameHierarchy(Parent, _SB);
            _SB.Append('/');
        }
        _SB.Append(_Transform.name);
    }
    #endregion
}
