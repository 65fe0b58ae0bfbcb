/*
 * Moves the object each physics step by speed times fixedDeltaTime, bypassing physics.
 */
using UnityEngine;

public class Moving : MonoBehaviour
{
    public Vector2 speed = Vector2.zero;

    private void FixedUpdate()
    {
        gameObject.transform.position += new Vector3(speed.x, speed.y, 0) * Time.fixedDeltaTime;
    }
}
