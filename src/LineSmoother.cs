using UnityEngine;

public class LineSmoother : MonoBehaviour {
    /// <summary>
    /// Keyframe times are point indices, so the curves run from 0 to Length-1. Empty input returns
    /// an empty array.
    /// </summary>
    public static Vector3[] SmoothLine(Vector3[] inputPoints, float segmentSize) {
        //create curves
        AnimationCurve curveX = new AnimationCurve();
        AnimationCurve curveY = new AnimationCurve();
        AnimationCurve curveZ = new AnimationCurve();

        //create keyframe arrays
        Keyframe[] pointsInTimeX = new Keyframe[inputPoints.Length];
        Keyframe[] pointsInTimeY = new Keyframe[inputPoints.Length];
        Keyframe[] pointsInTimeZ = new Keyframe[inputPoints.Length];

        //for every input point, create keyframe at index as time and x, y, z as values
        for (int i = 0; i < inputPoints.Length; i++) {
            pointsInTimeX[i] = new Keyframe(i, inputPoints[i].x);
            pointsInTimeY[i] = new Keyframe(i, inputPoints[i].y);
            pointsInTimeZ[i] = new Keyframe(i, inputPoints[i].z);
        }

        //apply keyframe arrays to curves
        curveX.keys = pointsInTimeX;
        curveY.keys = pointsInTimeY;
        curveZ.keys = pointsInTimeZ;

        //smooth curves by looping through every keyframe
        for (int i = 0; i < inputPoints.Length; i++) {
            // A weight of 0 gives each key tangents from its neighbours, so the curve still passes
            // through every input point.
            curveX.SmoothTangents(i, 0f);
            curveY.SmoothTangents(i, 0f);
            curveZ.SmoothTangents(i, 0f);
        }

        //create output List
        System.Collections.Generic.List<Vector3> plottedPoints = new System.Collections.Generic.List<Vector3>();

        //loop through every input point, adding each one to the ouput list
        for (int i = 0; i < inputPoints.Length; i++) {
            plottedPoints.Add(inputPoints[i]);

            //get next point isnt out of bounds
            if (i + 1 < inputPoints.Length) {
                //distance between the 2 points is chopped into segment sizes,
                float distance = Vector3.Distance(inputPoints[i], inputPoints[i + 1]);

                // Adds k-1 points between each pair. A distance of 1 with segment 0.3 gives k=3
                // and two extra points at i+1/3 and i+2/3. Pairs shorter than two segments get
                // none.
                int k = (int)(distance / (float)segmentSize);

                //loop through trough newly created points and create a position along curve according to number k for all axes
                for (int j = 1; j < k; j++) {
                    // Spacing is even in curve time, not in distance along the curve.
                    float curveTime = ((float)j / (float)k) + i;

                    Vector3 newPosition = new Vector3(
                    curveX.Evaluate(curveTime),
                    curveY.Evaluate(curveTime),
                    curveZ.Evaluate(curveTime));

                    plottedPoints.Add(newPosition);
                }
            }
        }
        //return output list as an array
        return plottedPoints.ToArray();
    }
}
