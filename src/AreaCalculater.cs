/*
 * Samples random world-space points inside box and circle 2D colliders and measures their areas.
 * Sampling from a set first picks one collider with probability proportional to its area, then
 * draws points inside it. By default it rejects any point within 0.5 units of a non-trigger
 * collider on the Map, Default or DontBlockProjectile layers. Other collider types count as zero
 * area and sample to Vector2.zero.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AreaCalculater {
    public static Vector2 GetRandomPoint (this IEnumerable<Collider2D> cols, bool avoidCollider = true) {
        return GetRandomPoint (GetRandomCollider (cols), avoidCollider);
    }
    public static Vector2 GetRandomPoint (this Collider2D col, bool avoidCollider = true) {
        var box = col as BoxCollider2D;
        var circle = col as CircleCollider2D;
        int layerMask = LayerMask.GetMask ("Map", "Default", "DontBlockProjectile");
        if (box) {
            var answer = Vector2.zero;
            Collider2D wall;
            int safeCounter = 0;
            do {
                answer = GetRandomBoxPoint (box);
                wall = Physics2D.OverlapCircle (answer, 0.5f, layerMask);
                // The counter reaches 1001 on the 1001st draw, so at most 1000 points are tested
                // before giving up; with avoidCollider false the loop ends after one draw.
                if (++safeCounter > 1000) {
                    throw new System.Exception ("There is No proper point");
                }
            } while (avoidCollider && wall != null && !wall.isTrigger);
            return answer;
        }
        if (circle) {
            var answer = Vector2.zero;
            Collider2D wall;
            int safeCounter = 0;
            do {
                answer = GetRandomCirclePoint (circle);
                wall = Physics2D.OverlapCircle (answer, 0.5f, layerMask);
                if (++safeCounter > 1000) {
                    throw new System.Exception ("There is No proper point");
                }
            } while (avoidCollider && wall != null && !wall.isTrigger);
            return answer;
        }
        return Vector2.zero;
    }

    public static Vector2 GetRandomBoxPoint (BoxCollider2D col) {
        var temp = new Vector2 (Random.Range (0f, col.size.x), Random.Range (0f, col.size.y));
        // Shifts the sample from [0, size] to a box centred on the offset before the transform
        // applies scale, rotation and position. Example: size (4,2), offset (1,0) and raw (3,0.5)
        // give local (2,-0.5).
        temp = temp - col.size * 0.5f + col.offset;
        return col.transform.TransformPoint (temp);
    }

    public static Vector2 GetRandomCirclePoint (CircleCollider2D col) {
        var temp = Random.insideUnitCircle * col.radius + col.offset;
        return col.transform.TransformPoint (temp);
    }

    public static float GetArea (this Collider2D col) {
        var box = col as BoxCollider2D;
        var circle = col as CircleCollider2D;
        if (box) {
            return GetBoxArea (box);
        }
        if (circle)
            return GetCircleArea (circle);
        else
            return 0f;
    }

    public static float GetBoxArea (BoxCollider2D col) {
        // Scales the local area by world scale, e.g. size 2x3 under lossyScale (2,1) gives 12.
        return col.size.x * col.size.y * col.transform.lossyScale.x * col.transform.lossyScale.y;
    }

    public static float GetCircleArea (CircleCollider2D col) {
        return Mathf.PI * col.radius * col.radius * col.transform.lossyScale.x * col.transform.lossyScale.y;
    }

    public static Collider2D GetRandomCollider (IEnumerable<Collider2D> cols) {
        var totalArea = cols.Sum (c => c.GetArea ());
        float randResult = Random.Range (0f, totalArea);

        // Walks a running remainder down by each area. With areas 2 and 6 and a draw of 5, the
        // remainder is 3 after the first collider, then -3, so the second is picked.
        foreach (var col in cols) {
            if ((randResult -= col.GetArea ()) < 0)
                return col;
        }
        // Reached when the remainder never goes negative, as when every collider has zero area.
        throw new System.Exception ("RandomCollider Select Error");
    }
}
