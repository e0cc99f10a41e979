using UnityEngine;

/// <summary>
/// A cubic Bezier curve from start to end. Each handle is an offset from its own end point:
/// startHandle from start, endHandle from end (zero puts that control point on the end point).
/// </summary>
public class PathBezier
{
    private Vector3 _p0;
    private Vector3 _p1;
    private Vector3 _p2;
    private Vector3 _p3;

    public PathBezier(Vector3 start, Vector3 startHandle, Vector3 endHandle, Vector3 end)
    {
        _p0 = start;
        _p1 = start + startHandle;
        _p2 = end + endHandle;
        _p3 = end;
    }

    /// <summary>
    /// The point at t (0 start, 1 end); t outside 0..1 gives the nearer end.
    /// </summary>
    public void GetPointAtTime(float t, out Vector3 point)
    {
        t = Mathf.Clamp01(t);
        float u = 1f - t;
        point = u * u * u * _p0 + 3f * u * u * t * _p1 + 3f * u * t * t * _p2 + t * t * t * _p3;
    }

    /// <summary>
    /// Length of the polyline through samples + 1 evenly spaced points of the curve.
    /// </summary>
    public float GetLength(int samples)
    {
        float length = 0f;
        Vector3 previous = _p0;
        for (int i = 1; i <= samples; i++)
        {
            Vector3 point;
            GetPointAtTime((float)i / samples, out point);
            length += Vector3.Distance(previous, point);
            previous = point;
        }
        return length;
    }
}
