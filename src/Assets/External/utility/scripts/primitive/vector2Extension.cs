/*
 * Extensions that rotate a Vector2 and read its direction as degrees.
 */
using UnityEngine;

static public class Vector2Extension {
    static public Vector2 Rotate(this Vector2 v, float degrees) {
        float sin = Mathf.Sin(degrees*Mathf.Deg2Rad);
        float cos = Mathf.Cos(degrees*Mathf.Deg2Rad);
        
        float tx = v.x;
        float ty = v.y;
        v.x = (cos * tx) - (sin * ty);
        v.y = (sin * tx) + (cos * ty);
        return v;
    }

	/// <summary>
	/// The result is in degrees from the +x axis; when y is 0 or less the 360-minus branch is
	/// taken, so (0,-1) gives 270 and (1,0) gives 360.
	/// </summary>
	static public float ToAngle(this Vector2 v) {
		if(v.y > 0)
			return Mathf.Acos(v.normalized.x) * Mathf.Rad2Deg;
		return (2 * Mathf.PI - Mathf.Acos(v.normalized.x)) * Mathf.Rad2Deg;
	}
}
