/*
 * Forwards the 2D collision enter, stay and exit events of the object it sits on to the listener
 * given to InitChildCollision, and drops them while none is set. TargetTransform lets hit code,
 * such as Bullet, reach the owning object.
 */
using Torus;
using UnityEngine;

public class ColliderBridge : MonoBehaviour
{
    [HideInInspector]
    public IColliderListener Target;
    [HideInInspector]
    public Transform TargetTransform;

    public void InitChildCollision(IColliderListener l)
    {
        Target = l;
    }

    public void InitTargetTransform(Transform target)
    {
        TargetTransform = target;
    }
    
    void OnCollisionEnter2D(Collision2D collision)
    {
        Debug.Log("ColliderBridge Enter");
        if (Target != null)
        {
            Target.OnChildCollisionEnter2D(collision);
        }
    }

    void OnCollisionStay2D(Collision2D collision)
    {
        if (Target != null)
        {
            Target.OnChildCollisionStay2D(collision);
        }
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        if (Target != null)
        {
            Target.OnChildCollisionExit2D(collision);
        }
    }
}
