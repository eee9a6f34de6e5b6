using UnityEngine;

namespace Torus
{
    /// <summary>
    /// Receives the collisions of a child collider, forwarded by its ColliderBridge.
    /// </summary>
    public interface IColliderListener
    {
        void OnChildCollisionEnter2D(Collision2D collision);

        void OnChildCollisionStay2D(Collision2D collision);

        void OnChildCollisionExit2D(Collision2D collision);
    }
}
