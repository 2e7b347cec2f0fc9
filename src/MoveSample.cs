/*
 * On start, loops this object back and forth by 2 on x.
 */
using UnityEngine;

public class MoveSample:MonoBehaviour
{
    void Start()
    {
        iTween.MoveBy(gameObject, iTween.Hash("x", 2, "easeType", "easeInOutExpo", "loopType", "pingPong", "delay", .1));
    }
}
