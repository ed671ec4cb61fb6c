/*
 * Computes an axis-aligned world box around what an orthographic camera sees, from its position
 * out to the far clip plane. Both methods build forward, width and height edge vectors, centre the
 * box halfway along the depth and sum absolute components per axis; only the first lets a
 * CScrollZoomCameraOrtho override the origin and view size.
 */
using LanviVia;
using UnityEngine;

public class COrthoFrustumCalculator : MonoBehaviour
{
    public Camera m_Camera;

    /// <summary>
    /// Returns false for a null or non-orthographic camera, the latter also logging an error;
    /// _bounds then keeps the placeholder set below, so callers must check the result.
    /// </summary>
    public static bool CalcOrthoCamBounds(Camera _cam, out Bounds _bounds)
    {
        _bounds = new Bounds(new Vector3(float.MaxValue, float.MaxValue, float.MaxValue),
            new Vector3(float.MinValue, float.MinValue, float.MinValue));

        if (_cam == null)
        {
            return false;
        }

        if (!_cam.orthographic)
        {
            CDralaviaDebug.LogError("Not orthographic " + _cam.gameObject.name);
            return false;
        }

        var dist = _cam.transform.position;

        var f = _cam.farClipPlane*_cam.transform.forward;
        // orthographicSize is half the view height, so doubling it gives the full height and
        // multiplying by aspect as well gives the full width.
        var r = _cam.transform.right*(_cam.orthographicSize*_cam.aspect)*2f;
        var u = _cam.transform.up*_cam.orthographicSize*2f;

        // With this component present, its InitialPos and m_fRectSize replace the camera position
        // and the computed width and height.
        var scrollCtrl = _cam.gameObject.GetComponent<CScrollZoomCameraOrtho>();
        if (scrollCtrl != null)
        {
            dist = scrollCtrl.InitialPos;
            r = _cam.transform.right*scrollCtrl.m_fRectSize.x;
            u = _cam.transform.up*scrollCtrl.m_fRectSize.y;
        }

        var OutPosition = dist + ((f)/2f);
        var OutExtends = (u + r + f)/2f;
        // Example: identity rotation, orthographicSize 5, aspect 2 and far plane 100 give r
        // (20,0,0), u (0,10,0), f (0,0,100), so extents (10, 5, 50) around a centre 50 units ahead
        // of the camera.
        OutExtends.x = (Mathf.Abs(u.x) + Mathf.Abs(r.x) + Mathf.Abs(f.x))/2f;
        OutExtends.y = (Mathf.Abs(u.y) + Mathf.Abs(r.y) + Mathf.Abs(f.y))/2f;
        OutExtends.z = (Mathf.Abs(u.z) + Mathf.Abs(r.z) + Mathf.Abs(f.z))/2f;

        _bounds.center = OutPosition;
        _bounds.extents = OutExtends;

        return true;
    }

    public static bool CalcViewOrthoCamBounds(Camera _cam, out Bounds _bounds)
    {
        _bounds = new Bounds(new Vector3(float.MaxValue, float.MaxValue, float.MaxValue),
            new Vector3(float.MinValue, float.MinValue, float.MinValue));

        if (_cam == null)
        {
            return false;
        }

        if (!_cam.orthographic)
        {
            CDralaviaDebug.LogError("Not orthographic " + _cam.gameObject.name);
            return false;
        }

        var dist = _cam.transform.position;

        var f = _cam.farClipPlane * _cam.transform.forward;
        var r = _cam.transform.right * (_cam.orthographicSize * _cam.aspect) * 2f;
        var u = _cam.transform.up * _cam.orthographicSize * 2f;
        
        var OutPosition = dist + ((f) / 2f);
        var OutExtends = (u + r + f) / 2f;
        OutExtends.x = (Mathf.Abs(u.x) + Mathf.Abs(r.x) + Mathf.Abs(f.x)) / 2f;
        OutExtends.y = (Mathf.Abs(u.y) + Mathf.Abs(r.y) + Mathf.Abs(f.y)) / 2f;
        OutExtends.z = (Mathf.Abs(u.z) + Mathf.Abs(r.z) + Mathf.Abs(f.z)) / 2f;

        _bounds.center = OutPosition;
        _bounds.extents = OutExtends;

        return true;
    }
}
