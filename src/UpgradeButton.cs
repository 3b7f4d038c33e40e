/*
 * Turns a button's text and image dark red on hover and keeps them red after a click. Leaving
 * before any click restores the colours captured at Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
 
public class UpgradeButton: MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public Text theText;
	public Image theImage;
	private Color OGColor;
	private Color ImageColor;
	private UnityEngine.UI.Button yourButton;
	private bool clicked;
 
     // Use this for initialization
	void Start () {
		// These colours, read once at Start, are the values OnPointerExit restores.
		OGColor = theText.GetComponent<Text>().color;
		ImageColor = theImage.GetComponent<Image>().color;
        Button btn = GetComponent<Button>();
        btn.onClick.AddListener(TaskOnClick);
		clicked = false;
	}

	void TaskOnClick() {
        clicked = true;
        // The colour (0.7, 0, 0, 1) is an opaque dark red, the same one hover uses.
        theText.color = new Color(0.7f, 0f, 0f, 1f);
		theImage.color = new Color(0.7f, 0f, 0f, 1f);
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		theText.color = new Color(0.7f, 0f, 0f, 1f);
		theImage.color = new Color(0.7f, 0f, 0f, 1f);
	 }
	 
	 public void OnPointerExit(PointerEventData eventData)
	 {
		// Nothing in this class resets clicked, so after a click the red colour stays through
		// later exits.
		if (!clicked) {
	    	theText.color = OGColor;
			theImage.color = ImageColor;
	    }
	  }
}
