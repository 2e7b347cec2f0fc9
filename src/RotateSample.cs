/*
 * Ping-pongs x rotation by .25, which iTween scales to 90 degrees.
 */
using UnityEngine;

public class RotateSample:MonoBehaviour
{
    void Start()
    {
        iTween.RotateBy(gameObject, iTween.Hash("x", .25, "easeType", "easeInOutBack", "loopType", "pingPong", "delay", .4));
    }
}
