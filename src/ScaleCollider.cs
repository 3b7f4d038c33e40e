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
        // Pressing always shrinks the radius; disableCol keeps it small every frame.
        if (EnableCollider.disableCol == true || Input.GetMouseButtonDown(0))
        {
            capsuleCollider.height = 2f;
            capsuleCollider.radius = 0.5f;
        }
        // Runs after the shrink, so on a release frame with disableCol set the radius ends at 3.
        if (EnableCollider.disableCol == true && Input.GetMouseButtonUp(0))
        {
            capsuleCollider.height = 2f;
            capsuleCollider.radius = 3f;
        }
    }
}
