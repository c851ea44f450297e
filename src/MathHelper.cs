/*
 * Stateless 2D geometry helpers, with angles in degrees: rotating a point about an origin, testing
 * whether two segments cross, and testing whether a circle touches a segment.
 */
using UnityEngine;

public static class MathHelper
{
    /// <summary>
    /// Rotates counterclockwise. Example: rotating (1,0) about (0,0) by 90 gives (0,1).
    /// </summary>
    public static Vector2 GetRotatedPoint(Vector2 point, Vector2 origin, float angle)
    {
        return new Vector2(origin.x + (point.x - origin.x) * Mathf.Cos(angle * Mathf.Deg2Rad) - (point.y - origin.y) * Mathf.Sin(angle * Mathf.Deg2Rad),
            origin.y + (point.y - origin.y) * Mathf.Cos(angle * Mathf.Deg2Rad) + (point.x - origin.x) * Mathf.Sin(angle * Mathf.Deg2Rad));
    }
    
    /// <summary>
    /// lineDist holds the x deltas of both segments and lineHeight holds their y deltas. The code
    /// solves for the position along each segment, and both values in [0,1] means they cross.
    /// Touching endpoints count.
    /// </summary>
    public static bool LineIntersectsLine(Vector2 line1Start, Vector2 line1End, Vector2 line2Start, Vector2 line2End)
    {
        Vector2 lineDist = new Vector2(line1End.x - line1Start.x, line2End.x - line2Start.x);
        Vector2 lineHeight = new Vector2(line1End.y - line1Start.y, line2End.y - line2Start.y);

        float distanceTopRatio = -lineDist.y * lineHeight.x + lineDist.x * lineHeight.y;

        // Parallel or collinear segments give a zero denominator and return false, even if they
        // overlap.
        if (distanceTopRatio != 0)
        {
            float line1Intersect = (-lineHeight.x * (line1Start.x - line2Start.x) + lineDist.x * (line1Start.y - line2Start.y)) / distanceTopRatio;
            float line2Intersect = (lineDist.y * (line1Start.y - line2Start.y) - lineHeight.y * (line1Start.x - line2Start.x)) / distanceTopRatio;

            if (line1Intersect >= 0 && line1Intersect <= 1 && line2Intersect >= 0 && line2Intersect <= 1)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Projects the centre onto the segment, clamps that to the ends, and compares the squared
    /// distance with radius squared. Example: centre (0,1) with radius 1 against the segment
    /// (-1,0)–(1,0) finds nearest point (0,0) at distance squared 1, so it returns true.
    /// </summary>
    public static bool CircleIntersectsLine(Vector2 origin, float radius, Vector2 lineStart, Vector2 lineEnd)
    {
        Vector2 distFromLineStart = origin - lineStart;
        Vector2 lineDist = lineEnd - lineStart;

        float lineSquared = lineDist.x * lineDist.x + lineDist.y * lineDist.y;
        float dotProductStuff = distFromLineStart.x * lineDist.x + distFromLineStart.y * lineDist.y;

        float intersectionRatio;

        // A zero-length segment returns false even if its point lies inside the circle.
        if (lineSquared == 0)
        {
            return false; //Stops a divide by zero if I screw up somewhere
        }
        else
        {
            intersectionRatio = Mathf.Clamp01(dotProductStuff / lineSquared); //Clamped from 0 to 1
        }

        Vector2 intersectPoint = lineDist * intersectionRatio + lineStart;

        Vector2 circleToIntersect = intersectPoint - origin;

        return (circleToIntersect.x * circleToIntersect.x + circleToIntersect.y * circleToIntersect.y) <= (radius * radius);
    }
}
