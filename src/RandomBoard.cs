using UnityEngine;

public class RandomBoard : MonoBehaviour
{

    public GameObject[] allChildren;

    /// <summary>
    /// Static, so the choice survives scene reloads and the same board is not picked twice running;
    /// -1 until the first choice.
    /// </summary>
    private static int lastLevel = -1;

    int rdm = 0;
    
    void Start()
    { 
        Randomize();
    }

    void Randomize()
    {
        rdm = Random.Range(0, allChildren.Length);

        Activate();
    }

    void Activate()
    {
        // Rerolls until a different index comes up; a single board may repeat.
        if (rdm == lastLevel && allChildren.Length > 1)
            Randomize();
        else
        {
            for(int i=0; i<allChildren.Length;i++)
            {
             // Only the chosen board is switched on; the others keep their current state.
             if(i==rdm)
             {
                 allChildren[i].SetActive(true);
             }
            }
        }

        lastLevel = rdm;
    }
}
