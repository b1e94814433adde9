/*
 * Draws a Bezier curve through a LineRenderer using four scene transforms as control points. Start
 * sizes the point buffer and the renderer to numPoints. Update then recomputes the cubic curve
 * every frame, so the line follows the transforms as they move.
 */
using UnityEngine;

public class LineBezier : MonoBehaviour {

    // LineBezier
    public LineRenderer lineRenderer;

    public Transform point0, point1, point2, point3;

    public int numPoints = 25;
    /// <summary>
    /// Start replaces this with an array of numPoints entries. numPoints must not grow after Start,
    /// or the sampling loop writes past the array.
    /// </summary>
    Vector3[] positions = new Vector3[25];

    void Start()
    {

        positions = new Vector3[numPoints];
        lineRenderer.positionCount = numPoints;
        DrawCubicCurve();
    }

    void Update()
    {
        DrawCubicCurve ();
    }

    void DrawLinearCurve()
    {
        for (int i = 1; i < numPoints + 1; i++)
        {
            float t = i / (float)numPoints;
            positions[i - 1] = CalculateLinearBezierPoint(t, point0.position, point1.position);
        }

        for (int i = 0; i < positions.Length; i++)
        {
            lineRenderer.SetPosition (i, positions[i]);
        }
    }

    void DrawQuadraticCurve()
    {
        for (int i = 1; i < numPoints + 1; i++)
        {
            float t = i / (float)numPoints;
            positions[i - 1] = CalculateQuadraticBezierPoint(t, point0.position, point1.position, point2.position);
        }

        for (int i = 0; i < positions.Length; i++)
        {
            lineRenderer.SetPosition (i, positions[i]);
        }
    }

    void DrawCubicCurve()
    {
        // Samples t = i/n for i = 1..n, so t runs from 1/n to 1. With 25 points, t goes 0.04, 0.08
        // … 1.0. The last point lands on point3, and the start point itself (t = 0) is not drawn.
        for (int i = 1; i < numPoints + 1; i++)
        {
            float t = i / (float)numPoints;
            positions[i - 1] = CalculateCubicBezierPoint(t, point0.position, point1.position, point2.position, point3.position);
        }

        for (int i = 0; i < positions.Length; i++)
        {
            lineRenderer.SetPosition (i, positions[i]);
        }
    }

    Vector3 CalculateLinearBezierPoint(float t, Vector3 p0, Vector3 p1)
    {
        return p0 + t * (p1 - p0);
    }

    Vector3 CalculateQuadraticBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2)
    {
        // Bernstein weights (1-t)², 2(1-t)t and t²; at t = 0.5 they are 0.25, 0.5 and 0.25.
        float u = 1 - t;
        float tt = t * t;
        float uu = u * u;
        Vector3 p = uu * p0;
        p += 2 * u * t * p1;
        p += tt * p2;
        return p;
    }

    Vector3 CalculateCubicBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
    {
        // Weights (1-t)³, 3(1-t)²t, 3(1-t)t² and t³ sum to 1. At t = 0.5 they are 0.125, 0.375,
        // 0.375 and 0.125, so the two middle points pull hardest.
        float u = 1 - t;
        float tt = t * t;
        float uu = u * u;
        float uuu = uu * u;
        float ttt = tt * t;
        Vector3 p = uuu * p0;
        p += 3 * uu * t * p1;
        p += 3 * u * tt * p2;
        p += ttt * p3;
        return p;
    }


}
