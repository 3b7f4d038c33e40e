using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Turns a button's two texts and its image black on hover or click. On pointer exit it restores
/// their starting colours, unless the button has been clicked. enableEnter switches both hover
/// responses on or off. Once clicked, the black stays, because clicked is only reset in Start.
/// </summary>
public class RestockButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
	public Text theText;
    public Text theText2;
    public Image theImage;
    public bool enableEnter = true;

    private bool clicked = false;
	private Color OGColor;
    private Color OGColor2;
    private Color ImageColor;

    private Button yourButton;
	
	void Start () 
	{
		// These colours, read once at start, are the ones OnPointerExit puts back.
		OGColor = theText.GetComponent<Text>().color;
        OGColor2 = theText2.GetComponent<Text>().color;
        ImageColor = theImage.GetComponent<Image>().color;
              
        Button btn = GetComponent<Button>();
        btn.onClick.AddListener(TaskOnClick);

        clicked = false;
	}
	
	void TaskOnClick()
	{
		clicked = true;
		theText.color = Color.black;
        theText2.color = Color.black;
        theImage.color = Color.black;
    }


    public void OnPointerEnter(PointerEventData eventData)
    {
        if(enableEnter)
        {  
			theText.color = Color.black;
            theText2.color = Color.black;
            theImage.color = Color.black;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
	{
        // After a click the restore is skipped, so the black colour stays.
        if(enableEnter && !clicked)
        {   
			theText.color = OGColor;
			theText2.color = OGColor2;
            theImage.color = ImageColor;
        }
	}
}
