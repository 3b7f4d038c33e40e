using UnityEngine;

public class Flicker : MonoBehaviour
{
    public Light lt;
    public float duration = 3;
    public float originalRange;

    // Start is called before the first frame update
    void Start()
    {
        lt = GetComponent<Light>();
        originalRange = lt.range;
    }

    // Update is called once per frame
    void Update()
    {
        // t moves 0 to duration and back; e.g. duration 3 at time 4 gives 2.
        float t = Mathf.PingPong (Time.time, duration);
		// Normalised to 1 to 2, so the range pulses between one and two times its starting value.
		t = t / duration + 1f;
		lt.range = originalRange * t;
    }
}
