using UnityEngine;

public class Fire : MonoBehaviour
{
    /// <summary>
    /// Each fire keeps its own phase.
    /// </summary>
    private float t = 0.0f;
    public float minimum = 0.015f;
    public float maximum = 0.016f;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Z scale is fixed at 0, flattening the object for a 2D look.
        transform.localScale = new Vector3(Mathf.Lerp(minimum, maximum, t), Mathf.Lerp(minimum, maximum, t), 0);
        // With a rate of 10, one sweep between minimum and maximum takes about 0.1 s.
        t += 10 * Time.deltaTime;
        if(t > 1.0f)
        {
            // Swapping the bounds makes the next sweep run back the other way, giving a pulse.
            float temp = maximum;
            maximum = minimum;
            minimum = temp;
            t = 0.0f;
        }
    }
}
