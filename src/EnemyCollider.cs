using UnityEngine;

public class EnemyCollider : MonoBehaviour
{
    /// <summary>
    /// Static one-shot requests: every instance applies them on its next Update, then the first to
    /// run clears the flag.
    /// </summary>
    public static bool enableCol = false;
    public static bool disableCol;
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
            enableCol = false;
        }
        // If both flags are set in one frame, disable runs second and the collider ends up off.
        if(disableCol){
            col.enabled = false;
            disableCol = false;
        }
    }
}
