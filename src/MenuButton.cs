/*
 * Turns a button's label black while hovered and for 0.3 s after a click, then restores its
 * starting colour. The clicked and hovered flags decide which path restores it: pointer exit skips
 * it during the click delay.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MenuButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public Text theText;

	private Color OGColor;

	private Button yourButton;

	private bool clicked;

	private bool hovered;

	private void Start()
	{
		// The label's colour at start is the one every reset returns to.
		OGColor = theText.GetComponent<Text>().color;
		Button btn = GetComponent<Button>();
		btn.onClick.AddListener(TaskOnClick);
		clicked = false;
	}

	private void TaskOnClick()
	{
		clicked = true;
		theText.color = Color.black;
		StartCoroutine(Wait());
	}

	private IEnumerator Wait()
	{
		yield return new WaitForSeconds(0.3f);
		// A pointer still over the button keeps the hover colour.
		if (!hovered)
			theText.color = OGColor;
		clicked = false;
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		hovered = true;
		theText.color = Color.black;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		hovered = false;
		if (!clicked)
		{
			theText.color = OGColor;
		}
	}
}
