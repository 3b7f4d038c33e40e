using UnityEngine;

public class EnemyCollider : MonoBehaviour
{
    /// <summary>
    /// Static one-shot requests: every instance applies them on its next Update, and LateUpdate
    /// clears a flag once the Updates of that frame have applied it.
    /// </summary>
    public static bool enableCol = false;
    public static bool disableCol;
    private static bool enableApplied, disableApplied;
    public Collider col;

    // Start is called before the first frame update
    void Start()
    {
        col = transform.gameObject.GetComponent<Collider>();
        // The collider starts off until enableCol is raised.
        col.enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        if(enableCol){
            col.enabled = true;
            enableApplied = true;
        }
        // If both flags are set in one frame, disable runs second and the collider ends up off.
        if(disableCol){
            col.enabled = false;
            disableApplied = true;
        }
    }

    void LateUpdate()
    {
        if(enableApplied) enableCol = enableApplied = false;
        if(disableApplied) disableCol = disableApplied = false;
    }
}
