/*
 * Tests whether two collision boxes overlap, treating each one either as a circle (isBubble) or as
 * a rectangle turned by its z angle. GetRect turns world position and absolute lossy scale, times
 * scaleFactor, into a rectangle centered on the object and multiplied by rectScale. CollidesWith
 * builds both rectangles, tries the cheapest check that can settle the case, and falls back to
 * rotated-corner edge tests. ShieldObject sets owner, debugBool, isBubble and scaleFactor on its
 * own detector at start.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollisionDetector : MonoBehaviour
{
    [HideInInspector]public GameObject owner;
    [HideInInspector]public bool debugBool;
    [HideInInspector]public bool isBubble;
    [HideInInspector]public float rectScale = 100;
    [HideInInspector]public float scaleFactor = 1;

    /// <summary>
    /// Example: position (1,2), lossy scale (0.5,0.5), scaleFactor 1 and rectScale 100 give x 75, y
    /// 175, width 50 and height 50, centered at (100,200). A negative scale from flipping is made
    /// positive, so width and height never go negative.
    /// </summary>
    public Rect GetRect()
    {
        return new Rect((transform.position.x - Mathf.Abs(transform.lossyScale.x) * scaleFactor / 2) * rectScale, (transform.position.y - Mathf.Abs(transform.lossyScale.y) * scaleFactor / 2) * rectScale, Mathf.Abs(transform.lossyScale.x) * scaleFactor * rectScale, Mathf.Abs(transform.lossyScale.y) * scaleFactor * rectScale);
    }

    public bool CollidesWith(CollisionDetector other)
    {
        Rect rect0 = GetRect();
        Rect rect1 = other.GetRect();
        float rotation0 = transform.eulerAngles.z;
        float rotation1 = other.transform.eulerAngles.z;

        // Half the shorter side of each rectangle is the radius of its inscribed circle, so this
        // catches any pair whose inscribed circles touch. For two bubbles it is the whole test,
        // which is why the false just below follows.
        if (Vector2.Distance(rect0.center, rect1.center) <= Mathf.Min(rect0.width, rect0.height) / 2f + Mathf.Min(rect1.width, rect1.height) / 2f)
            return true;

        if (isBubble && other.isBubble)
            return false;

        if (isBubble && !other.isBubble)//circle and a square
        {
            // Turning the circle's center by the opposite of the square's angle about the square's
            // center puts it in the square's unrotated frame, where the axis-aligned Contains
            // applies.
            if (rect1.Contains(MathHelper.GetRotatedPoint(rect0.center, rect1.center, -rotation1)))//checks if circle center is inside square
                return true;

            List<Vector2> points1 = new List<Vector2>();//if not, check if circle intersects any of the square's edges
            // Corners are listed going round the rectangle, so indexes i and (i+1)%4 are adjacent
            // and the last edge wraps from the fourth corner back to the first.
            points1.Add(MathHelper.GetRotatedPoint(new Vector2(rect1.xMin, rect1.yMin), rect1.center, rotation1));
            points1.Add(MathHelper.GetRotatedPoint(new Vector2(rect1.xMax, rect1.yMin), rect1.center, rotation1));
            points1.Add(MathHelper.GetRotatedPoint(new Vector2(rect1.xMax, rect1.yMax), rect1.center, rotation1));
            points1.Add(MathHelper.GetRotatedPoint(new Vector2(rect1.xMin, rect1.yMax), rect1.center, rotation1));
            for(int i = 0; i < 4; i++)
            {
                int t = (i + 1) % 4;
                // The radius is again half the shorter side, so a non-square bubble is treated as
                // its inscribed circle.
                if (MathHelper.CircleIntersectsLine(rect0.center, Mathf.Min(rect0.width, rect0.height) / 2f, points1[i], points1[t]))
                    return true;
            }
        }
        else if (!isBubble && other.isBubble)
        {
            // Mirror of the branch above with the roles swapped: this detector is the rectangle
            // and other is the bubble.
            if (rect0.Contains(MathHelper.GetRotatedPoint(rect1.center, rect0.center, -rotation0)))
                return true;

            List<Vector2> points0 = new List<Vector2>();//if not, check if circle intersects any of the square's edges
            points0.Add(MathHelper.GetRotatedPoint(new Vector2(rect0.xMin, rect0.yMin), rect0.center, rotation0));
            points0.Add(MathHelper.GetRotatedPoint(new Vector2(rect0.xMax, rect0.yMin), rect0.center, rotation0));
            points0.Add(MathHelper.GetRotatedPoint(new Vector2(rect0.xMax, rect0.yMax), rect0.center, rotation0));
            points0.Add(MathHelper.GetRotatedPoint(new Vector2(rect0.xMin, rect0.yMax), rect0.center, rotation0));
            for (int i = 0; i < 4; i++)
            {
                int t = (i + 1) % 4;
                if (MathHelper.CircleIntersectsLine(rect1.center, Mathf.Min(rect1.width, rect1.height) / 2f, points0[i], points0[t]))
                    return true;
            }
        }
        else//square against square
        {
            // A centered rectangle turned 180 degrees covers the same area, so two boxes at 0 or
            // 180 are plain axis-aligned rectangles. Mixed angles, or any other angle, fall
            // through to the general test.
            if (rotation0 == 0 || rotation0 == 180)//checks if unrotated
            {
                if(rotation1 == 0 || rotation1 == 180)
                    return rect0.Overlaps(rect1);
            }
            else if(rotation0 == 90 || rotation0 == 270)
            {
                // At 90 or 270 the rectangle's extents swap, so each rectangle is rebuilt around
                // its center with width and height exchanged before Overlaps is called.
                if (rotation1 == 90 || rotation1 == 270)
                    return new Rect(rect0.center.x - rect0.height/2f, rect0.center.y - rect0.width/2f, rect0.height, rect0.width).
                        Overlaps(new Rect(rect1.center.x - rect1.height / 2f, rect1.center.y - rect1.width / 2f, rect1.height, rect1.width));
            }

            // Each centre is tested against the other rectangle, so one rectangle lying wholly
            // inside the other, where no edges cross, is caught either way round.
            if (rect0.Contains(MathHelper.GetRotatedPoint(rect1.center, rect0.center, -rotation0)))//check if unrotated rect1 center is inside rotated rect0
                return true;
            if (rect1.Contains(MathHelper.GetRotatedPoint(rect0.center, rect1.center, -rotation1)))
                return true;

            List<Vector2> points0 = new List<Vector2>();
            points0.Add(MathHelper.GetRotatedPoint(new Vector2(rect0.xMin, rect0.yMin), rect0.center, rotation0));
            points0.Add(MathHelper.GetRotatedPoint(new Vector2(rect0.xMax, rect0.yMin), rect0.center, rotation0));
            points0.Add(MathHelper.GetRotatedPoint(new Vector2(rect0.xMax, rect0.yMax), rect0.center, rotation0));
            points0.Add(MathHelper.GetRotatedPoint(new Vector2(rect0.xMin, rect0.yMax), rect0.center, rotation0));

            List<Vector2> points1 = new List<Vector2>();
            points1.Add(MathHelper.GetRotatedPoint(new Vector2(rect1.xMin, rect1.yMin), rect1.center, rotation1));
            points1.Add(MathHelper.GetRotatedPoint(new Vector2(rect1.xMax, rect1.yMin), rect1.center, rotation1));
            points1.Add(MathHelper.GetRotatedPoint(new Vector2(rect1.xMax, rect1.yMax), rect1.center, rotation1));
            points1.Add(MathHelper.GetRotatedPoint(new Vector2(rect1.xMin, rect1.yMax), rect1.center, rotation1));

            for (int i = 0; i < 4; i++)
            {
                int t = (i + 1) % 4;
                // Coincident corners, as when a side has zero length, make a degenerate edge, and
                // that edge is skipped.
                if (points0[i] == points0[t])
                    continue;
                for (int j = 0; j < 4; j++)
                {
                    int k = (j + 1) % 4;
                    if (points1[j] == points1[k])
                        continue;
                    if (MathHelper.LineIntersectsLine(points0[i], points0[t], points1[j], points1[k]))
                        return true;
                }
            }
        }
        // Reached only when no test found contact.
        return false;
    }
}
