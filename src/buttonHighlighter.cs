/*
 * Turns an image white on hover or click and reverts it to its Start colour on exit unless the
 * button was clicked. Setting enableEnter to false switches off both hover effects, but a click
 * still whitens the image.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
 
 
public class buttonHighlighter: MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public UnityEngine.UI.Image theImage;
	private bool clicked;
	private Color OGColor;
	private Color OGColor2;
	private Color ImageColor;
	public bool enableEnter = true;
 
     // Use this for initialization
	void Start () {
		// The image colour captured here is what an unclicked exit puts back.
		ImageColor = theImage.GetComponent<UnityEngine.UI.Image>().color;
        Button btn = GetComponent<Button>();
        btn.onClick.AddListener(TaskOnClick);
		clicked = false;
	}

	void TaskOnClick() {
        clicked = true;
		theImage.color = Color.white;
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		if (enableEnter)
			theImage.color = Color.white;
	 }
	 
	 public void OnPointerExit(PointerEventData eventData)
	 {
		// Once clicked, exits leave the image white, since clicked is never cleared here.
		if (enableEnter && !clicked)
			theImage.color = ImageColor;
	  }
}
