/*
 * At Start, sets GlowMaterial.clear to false and tints the sprite by the loaded scene's name. Each
 * MainN and QuickN pair shares a tint, the tutorial scenes share level 0's tint, and any other
 * scene keeps the sprite's colour. Every frame, the sprite's scale pulses slightly.
 */
using UnityEngine;
 
public class highlightExit : MonoBehaviour
{
    // Use this for initialization
	void Start () {
		GlowMaterial.clear = false;
		SpriteRenderer renderer = gameObject.GetComponent<SpriteRenderer>();
  		// Every tint uses alpha 0.3, so the sprite stays mostly transparent.
  		if (Application.loadedLevelName == "Main0" || Application.loadedLevelName == "Quick0" || Application.loadedLevelName == "Tutorial" || Application.loadedLevelName == "Tutorial1" || Application.loadedLevelName == "Tutorial2" || Application.loadedLevelName == "Tutorial3") {
		renderer.color = new Color(.4f,.3f, .1f, .3f);
		}
		if (Application.loadedLevelName == "Main1" || Application.loadedLevelName == "Quick1") {
		renderer.color = new Color(.45f,.2f, .1f, .3f);
		}
		if (Application.loadedLevelName == "Main2" || Application.loadedLevelName == "Quick2") {
		renderer.color = new Color(.2f,.3f, .2f, .3f);
		}
		if (Application.loadedLevelName == "Main3" || Application.loadedLevelName == "Quick3") {
		renderer.color = new Color(.3f,.1f, .2f, .3f);
		}
		if (Application.loadedLevelName == "Main4" || Application.loadedLevelName == "Quick4") {
		renderer.color = new Color(.1f,.2f, .3f, .3f);
		}
		if (Application.loadedLevelName == "Main5" || Application.loadedLevelName == "Quick5") {
		renderer.color = new Color(.3f,.1f, .1f, .3f);
		}
	}
    
    // Update is called once per frame
	void Update () {
		// PingPong of Time.time/25 bounces between 0 and 0.025, so the x and y scale swing between
		// 0.15 and 0.175. Each rise takes 0.625 s.
		transform.localScale = new Vector3(0.15f + Mathf.PingPong (Time.time/25f, 0.025f), 0.15f + Mathf.PingPong (Time.time/25f, 0.025f),1f);
	}
}
