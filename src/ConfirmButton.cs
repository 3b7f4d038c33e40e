using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Text turns red on hover and on click; after a click it stays red for 0.3 s even if the pointer
/// leaves.
/// </summary>
public class ConfirmButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

    public Text theText;
    private Color OGColor;
    private Button yourButton;
    private bool clicked;
    private bool hovered;
    // Start is called before the first frame update
    void Start () {
        // The original color is read once at Start and restored by both the timer and pointer
        // exit.
        OGColor = theText.GetComponent<Text>().color; 
        Button btn = this.GetComponent<Button>();
        btn.onClick.AddListener(TaskOnClick);
        clicked = false;
    }

    void TaskOnClick(){
        clicked = true;
        theText.color = new Color(0.7f, 0f, 0f, 1f);
        // A second click restarts the timer instead of running beside the first.
        StopAllCoroutines();
        StartCoroutine(Wait());
    }
    
    IEnumerator Wait(){
        yield return new WaitForSeconds(0.3f);
        // A pointer still over the button keeps the hover red.
        if (!hovered)
            theText.color = OGColor;
        clicked = false;
    }

    public void OnPointerEnter(PointerEventData eventData){
        hovered = true;
        theText.color = new Color(0.7f, 0f, 0f, 1f);
    }
    public void OnPointerExit(PointerEventData eventData){
        hovered = false;
        // While the click timer runs, leaving the button keeps the red so the click feedback is
        // not cut short.
        if (!clicked) {
            theText.color = OGColor;
        }
    }
}
