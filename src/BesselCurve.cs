/*
 * Inspector data for a curve: start, two tangent points and end, plus a point array and a count
 * that both default to ten.
 */
using UnityEngine;

//贝塞尔曲线
public class BesselCurve : MonoBehaviour
{
    public Vector3 startPos;
    public Vector3 tangentPosA = new Vector3(-1, 1, 0);
    public Vector3 tangentPosB = new Vector3(1, 2, 0);
    public Vector3 endPos = new Vector3(0, 3, 0);
    public Vector3[] curvePoints = new Vector3[10];
    public int curvePointsCount = 10;
}
