/*
 * Sets the look of one square cell through two child sprites, "Highlighter" and "Highlighter (1)".
 * Each Mark method shows the first child, hides the second, scales the first to 0.2 and tints it
 * according to the game mode. UnMark hides the first child, shows the second, sets both to 0.0275
 * scale and picks a tint from the loaded scene name. The static dontHighlight flag lets other code
 * stop every square from showing itself as reachable.
 */
using UnityEngine;

public class MySquare : Square {

    /// <summary>
    /// Static, so one setting applies to all squares; only MarkAsReachable reads it.
    /// </summary>
    public static bool dontHighlight = false;

    public void Start () 
    {
        // Both highlighter sprites are drawn at sorting order -1, behind sprites left at the
        // default order of 0.
        transform.Find ("Highlighter").GetComponent<SpriteRenderer>().sortingOrder = -1;
        transform.Find ("Highlighter (1)").GetComponent<SpriteRenderer>().sortingOrder = -1;
    }

	public override Vector3 GetCellDimensions() 
    {
		Vector3 size = GetComponent<SpriteRenderer> ().bounds.size;
		// Reports 98% of the sprite's bounds, so a 1.0 × 1.0 sprite yields 0.98 × 0.98.
		return size * 0.98f;
	}

	public override void MarkAsNotReachable() 
    {
        GameObject highlighter = transform.Find("Highlighter").gameObject;
        highlighter.SetActive(true);

        GameObject highlighter2 = transform.Find("Highlighter (1)").gameObject;
        highlighter2.SetActive(false);

        // A faint white at 0.3 alpha, the same tint the tutorial uses for reachable cells.
        highlighter.GetComponent<SpriteRenderer>().color = new Color (0.95f, 0.95f, 0.95f, 0.3f);
        highlighter.transform.localScale = new Vector3 (0.2f, 0.2f, 1);
    }

	public override void MarkAsReachable() 
    {
        // While dontHighlight is set, the cell keeps whatever highlight it already had.
        if (!dontHighlight)
        {

            GameObject highlighter = transform.Find("Highlighter").gameObject;
            highlighter.SetActive(true);

            GameObject highlighter2 = transform.Find("Highlighter (1)").gameObject;
            highlighter2.SetActive(false);

            // Tutorial mode uses a fainter white (alpha 0.3) than other modes (alpha 0.75).
            if (CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Tutorial))
            {
                SetColor(new Color(0.95f, 0.95f, 0.95f, 0.3f));
                highlighter.transform.localScale = new Vector3(0.2f, 0.2f, 1);
            }
            else
            {
                SetColor(new Color(0.95f, 0.95f, 0.95f, 0.75f));
                highlighter.transform.localScale = new Vector3(0.2f, 0.2f, 1);
            }
        }
    }

    public override void MarkAsPath()
    {
        GameObject highlighter = transform.Find("Highlighter").gameObject;
        highlighter.SetActive(true);

        GameObject highlighter2 = transform.Find("Highlighter (1)").gameObject;
        highlighter2.SetActive(false);

        // The tint rule is the same as in MarkAsReachable, but there is no dontHighlight check.
        if (CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Tutorial))
        {
            SetColor(new Color(0.95f, 0.95f, 0.95f, 0.3f));
            highlighter.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
        else
        {
            SetColor(new Color(0.95f, 0.95f, 0.95f, 0.75f));
            highlighter.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
    }

    public override void MarkAsAttackPath()
    {
        GameObject highlighter = transform.Find("Highlighter").gameObject;
        highlighter.SetActive(true);

        GameObject highlighter2 = transform.Find("Highlighter (1)").gameObject;
        highlighter2.SetActive(false);

        // Red at 0.25 alpha in either mode.
        if (CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Tutorial))
        {
            SetColor(new Color(1, 0, 0, 0.25f));
            highlighter.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
        else
        {
            SetColor(new Color(1, 0, 0, 0.25f));
            highlighter.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
    }

    public override void MarkAsAttackablePath()
    {
        GameObject highlighter = transform.Find("Highlighter").gameObject;
        highlighter.SetActive(true);

        GameObject highlighter2 = transform.Find("Highlighter (1)").gameObject;
        highlighter2.SetActive(false);

        // The faint 0.25 red applies only in the tutorial with the hero in RangeAttack; every
        // other case uses 0.75.
        if(CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Tutorial) && CellGrid.Instance.Hero.State.Equals(MyHero.States.RangeAttack))
        {
			SetColor(new Color(1, 0, 0, 0.25f));
			highlighter.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
        else
        {
            SetColor(new Color(1, 0, 0, 0.75f));
            highlighter.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
    }

    public override void MarkAsHighlighted()
    {
        GameObject highlighter = transform.Find("Highlighter").gameObject;
        highlighter.SetActive(true);
        
        GameObject highlighter2 = transform.Find("Highlighter (1)").gameObject;
        highlighter2.SetActive(false);

        // On other platforms the highlighter is still switched on, but it keeps its previous
        // color.
        if (PlatformCheck.Instance.CurrentPlatform.Equals(PlatformCheck.Platform.MouseKeyboard))
        {
            if (CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Tutorial))
            {
                SetColor(new Color(0.95f, 0.95f, 0.95f, 0.3f));
                highlighter.transform.localScale = new Vector3(0.2f, 0.2f, 1);
            }
            else
            {
                SetColor(new Color(0.95f, 0.95f, 0.95f, 0.75f));
                highlighter.transform.localScale = new Vector3(0.2f, 0.2f, 1);
            }
        }
    }

	public override void UnMark() 
    {
		// While Pulsating is set, the cell keeps its current highlight untouched.
		if(!Pulsating)
        {
            GameObject highlighter = transform.Find("Highlighter").gameObject;
            highlighter.SetActive(false);

            GameObject highlighter2 = transform.Find("Highlighter (1)").gameObject;
            highlighter2.SetActive(true);

            highlighter.transform.localScale = new Vector3(0.0275f, 0.0275f, 1);
            highlighter2.transform.localScale = new Vector3(0.0275f, 0.0275f, 1);

            // The scene name picks one color for both sprites. In a scene not listed here, only
            // visibility and scale change and the previous colors remain.
            if (Application.loadedLevelName == "Main0" || Application.loadedLevelName == "Quick0" || Application.loadedLevelName == "Tutorial" || Application.loadedLevelName == "Tutorial1" || Application.loadedLevelName == "Tutorial2" || Application.loadedLevelName == "Tutorial3")
            { 
                SetColor(new Color(0.4f, 0.3f, 0.1f, 1.0f));
                SetColor2(new Color(0.4f, 0.3f, 0.1f, 1.0f));
            }
            if (Application.loadedLevelName == "Main1" || Application.loadedLevelName == "Quick1")
            {
                SetColor(new Color(0.5f, 0.2f, 0.1f, 1.0f));
                SetColor2(new Color(0.5f, 0.2f, 0.1f, 1.0f));
            }
            if (Application.loadedLevelName == "Main2" || Application.loadedLevelName == "Quick2")
            {
                SetColor(new Color(0.2f, 0.3f, 0.2f, 1.0f));
                SetColor2(new Color(0.2f, 0.3f, 0.2f, 1.0f));
            }
            if (Application.loadedLevelName == "Main3" || Application.loadedLevelName == "Quick3")
            {
                SetColor(new Color(0.3f, 0.1f, 0.2f, 1.0f));
                SetColor2(new Color(0.3f, 0.1f, 0.2f, 1.0f));
            }
            if (Application.loadedLevelName == "Main4" || Application.loadedLevelName == "Quick4")
            {
                SetColor(new Color(0.1f, 0.2f, 0.3f, 1.0f));
                SetColor2(new Color(0.1f, 0.2f, 0.3f, 1.0f));
            }
            if (Application.loadedLevelName == "Main5" || Application.loadedLevelName == "Quick5")
            {
                SetColor(new Color(0.3f, 0.1f, 0.1f, 1.0f));
                SetColor2(new Color(0.3f, 0.1f, 0.1f, 1.0f));
            }
            
        }
	}

    private void SetColor(Color color)
    {
        Transform highlighter = transform.Find("Highlighter");
        SpriteRenderer sprite = highlighter.GetComponent<SpriteRenderer>();
        // A highlighter without a SpriteRenderer is left unchanged.
        if(sprite != null)
            sprite.color = color;
    }

    /// <summary>
    /// Works like SetColor but targets the "Highlighter (1)" child, which UnMark shows in place of
    /// the main highlighter.
    /// </summary>
    private void SetColor2(Color color)
    {
        Transform highlighter = transform.Find("Highlighter (1)");
        SpriteRenderer sprite = highlighter.GetComponent<SpriteRenderer>();
        if (sprite != null)
            sprite.color = color;
    }
}
