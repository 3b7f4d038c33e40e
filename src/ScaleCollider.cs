/*
 * Sets this object's capsule collider to height 2 and radius 3. The radius shrinks to 0.5 on a
 * mouse press, or whenever EnableCollider.disableCol is set.
 */
using UnityEngine;

public class ScaleCollider : MonoBehaviour
{
    private CapsuleCollider capsuleCollider;

    void Start()
    {
        capsuleCollider = gameObject.GetComponent<CapsuleCollider>();
        capsuleCollider.height = 2f;
        capsuleCollider.radius = 3f;
    }

    void Update()
    {
        // GetMouseButtonDown is true only on the press frame, yet the 0.5 radius lasts until the
        // release frame below.
        if (EnableCollider.disableCol == true || Input.GetMouseButtonDown(0))
        {
            capsuleCollider.height = 2f;
            capsuleCollider.radius = 0.5f;
        }
        // Releasing the press brings the radius back to 3, unless disableCol keeps it small.
        if (EnableCollider.disableCol == false && Input.GetMouseButtonUp(0))
        {
            capsuleCollider.height = 2f;
            capsuleCollider.radius = 3f;
        }
    }
}
