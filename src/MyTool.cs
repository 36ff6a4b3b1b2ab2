/*
 * Static helpers that sample points along a circular arc or a quadratic or cubic Bézier curve, and
 * time a delegate with a Stopwatch, logging the seconds.
 */
using System.Diagnostics;
using UnityEngine;

public class MyTool
{
    //返回圆弧上插值点的坐标
    //isDeasil = true顺时针   isDeasil = false逆时针
    //bend = [0,1]
    public static Vector3[] GetLerpCurve(Vector3 startPos, Vector3 endPos, float bend, int smooth, bool isDeasil)
    {
        // The arc centre is the chord midpoint pushed sideways by the chord turned 90° in the XY
        // plane and scaled by 1 - bend; e.g. start (0,0,0), end (2,0,0), bend 0, clockwise gives
        // centre (1,-2,0).
        Vector3 tempTrans = (startPos + endPos) * 0.5f;

        Vector3 tempVert;

        if (isDeasil)
        {
            tempVert = new Vector3((endPos - startPos).y, -(endPos - startPos).x, (endPos - startPos).z) * (1 - bend);
        }
        else
        {
            tempVert = new Vector3(-(endPos - startPos).y, (endPos - startPos).x, (endPos - startPos).z) * (1 - bend);
        }

        tempTrans += tempVert;

        // Working relative to the centre lets Slerp sweep between the two offsets, so the first
        // and last points land exactly on startPos and endPos once the centre is added back.
        Vector3 tempStartPos = startPos - tempTrans;

        Vector3 tempEndPos = endPos - tempTrans;

        Vector3[] vs = new Vector3[smooth];

        for (int i = 0; i < smooth; i++)
        {
            // t steps by 1/(smooth - 1), so smooth must be at least 2 for the last point to reach
            // t = 1.
            vs[i] = Vector3.Slerp(tempStartPos, tempEndPos, (1.0f / (smooth - 1)) * i) + tempTrans;
        }

        return vs;
    }

    //返回二次贝瑟尔曲线上插值点的坐标
    public static Vector3[] GetBesselCurve(Vector3 startPos, Vector3 endPos, Vector3 controllerPos, int smooth)
    {
        // De Casteljau with t = i/smooth returns smooth + 1 points, both ends included; smooth 2
        // gives start, then 0.25·start + 0.5·control + 0.25·end, then end.
        Vector3[] vs = new Vector3[smooth + 1];

        for (int i = 0; i < smooth + 1; i++)
        {
            Vector3 tempStartPos = startPos + (controllerPos - startPos) * (i / (smooth * 1.0f));

            // Written from the end side, this equals a lerp from controllerPos to endPos at the
            // same t.
            Vector3 tempEndPos = endPos + (controllerPos - endPos) * (1 - i / (smooth * 1.0f));

            vs[i] = tempStartPos + (tempEndPos - tempStartPos) * (i / (smooth * 1.0f));
        }

        return vs;
    }

    //返回三次贝瑟尔曲线上插值点的坐标
    public static Vector3[] GetBesselCurve(Vector3 startPos, Vector3 endPos, Vector3 controllerPos1, Vector3 controllerPos2, int smooth)
    {
        // Cubic De Casteljau: three lerps across the control polygon, two across those results,
        // then one final lerp, again giving smooth + 1 points with t = i/smooth; controllerPos2 is
        // the handle beside endPos.
        Vector3[] vs = new Vector3[smooth + 1];

        for (int i = 0; i < smooth + 1; i++)
        {
            Vector3 tempStartPos_A = startPos + (controllerPos1 - startPos) * (i / (smooth * 1.0f));

            Vector3 tempControllerPos = controllerPos1 + (controllerPos2 - controllerPos1) * (i / (smooth * 1.0f));

            Vector3 tempEndPos_B = endPos + (controllerPos2 - endPos) * (1 - i / (smooth * 1.0f));

            Vector3 tempStartPos = tempStartPos_A + (tempControllerPos - tempStartPos_A) * (i / (smooth * 1.0f));

            Vector3 tempEndPos = tempEndPos_B + (tempControllerPos - tempEndPos_B) * (1 - i / (smooth * 1.0f));

            vs[i] = tempStartPos + (tempEndPos - tempStartPos) * (i / (smooth * 1.0f));
        }

        return vs;
    }

    public static void TestTime(System.Action OnTestTime)
    {
        // Times only the delegate call and logs the result in seconds; if the delegate throws,
        // nothing is logged.
        Stopwatch watch = new Stopwatch();

        watch.Start();

        OnTestTime();

        watch.Stop();

        UnityEngine.Debug.Log(watch.Elapsed.TotalSeconds);
    }
}
