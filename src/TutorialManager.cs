/*
 * Runs step-by-step tutorial prompts from a singleton that survives scene loads. Each prompt is a
 * coroutine: it clears both captions, fades in the top one and then the bottom one, with
 * inspector-set pauses around them, and only then highlights the next cell to move to or makes an
 * ability button pulse and become clickable. Wait stays true while a prompt plays. NextCell
 * remembers the highlighted cell so StopPulse can clear it later, and static helpers show an
 * enemy's reach and look cells up by offset coordinates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
    public int Step = 1;
    public int Scene = 1;
    [HideInInspector]
    public Text TopText;
    [HideInInspector]
    public Text BottomText;
    public Image TopImage;
    public Image BottomImage;
    [Range(0,3)]
    public float StartDelay;
    [Range(0,3)]
    public float TopTextFade;
    [Range(0,3)]
    public float TextDelay;
    [Range(0,3)]
    public float BottomTextFade;
    [Range(0, 3)]
    public float PulseDelay;
    [HideInInspector]
    public Cell NextCell;
    public bool Wait;

    public static TutorialManager Instance;

	void Awake()
	{
		if (Instance == null) 
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
		}
        // This runs on every Awake, so the kept instance looks the captions and panels up again by
        // object name in the scene just loaded; each named object must exist in that scene.
        Instance.Initialize();
	}

    public void Initialize()
    {
        TopText = GameObject.Find("TutorialText").GetComponent<Text>();
        BottomText = GameObject.Find("TutorialText2").GetComponent<Text>();
        TopImage = GameObject.Find("TopImage").GetComponent<Image>();
        BottomImage = GameObject.Find("BottomImage").GetComponent<Image>();
    }

    public void CallSetNextCell(string toptext, string bottomtext, Cell nextcell, bool attack = false)
    {
        StartCoroutine(SetNextCell(toptext, bottomtext, nextcell, attack));
    }

    public IEnumerator SetNextCell(string toptext, string bottomtext, Cell nextcell, bool attack)
    {
        // Nothing is cleared or shown while the grid's transition reports BusyLightening; the
        // check repeats each frame.
        while (CellGrid.Instance._transition.BusyLightening)
            yield return null;
        ClearText();
        Wait = true;
        yield return new WaitForSeconds(StartDelay);
        yield return StartCoroutine(SetTopText(toptext, TopTextFade));
        yield return new WaitForSeconds(TextDelay);
        yield return StartCoroutine(SetBottomText(bottomtext, BottomTextFade));
        yield return new WaitForSeconds(PulseDelay);
        MarkNextMovableStep(nextcell);
        // With attack set, the same cell also gets the attackable-path mark on top of the
        // reachable one.
        if(attack)
        nextcell.MarkAsAttackablePath();
        Wait = false;
    }

    public void CallSetNextButton(string toptext, string bottomtext, MyHero.Ability nextability)
    {
        StartCoroutine(SetNextButton(toptext, bottomtext, nextability));
    }

    public IEnumerator SetNextButton(string toptext, string bottomtext, MyHero.Ability nextability)
    {
        ClearText();
        Wait = true;
        yield return new WaitForSeconds(StartDelay);
        yield return StartCoroutine(SetTopText(toptext, TopTextFade));
        yield return new WaitForSeconds(TextDelay);
        yield return StartCoroutine(SetBottomText(bottomtext, BottomTextFade));
        yield return new WaitForSeconds(PulseDelay);
        // Unlike SetNextCell, this doesn't wait for the grid transition. It raises the static
        // MyHero.pulsateButton flag and starts the pulse coroutine of the hero's matching ability
        // on the button, from its current scale. Only after that does the button become clickable.
        MyHero.pulsateButton = true;
        StartCoroutine(CellGrid.Instance.Hero.FindAbility(nextability).Pulsate(nextability.Button.transform, CellGrid.Instance.Hero.ButtonScaler, 2.0f, nextability.Button.transform.localScale));
        nextability.Button.interactable = true;
        Wait = false;
    }

    public IEnumerator SetTopText(string text, float fadeTimer)
    {
        TopText.text = text;
        float timer = 0.0f;
        while (timer < fadeTimer)
        {
            // Alpha climbs linearly from 0 to 1 over fadeTimer, and is 1 once it ends. With
            // fadeTimer 2 and timer 0.5 the alpha is 0.25. If fadeTimer is 0 the text shows at once.
            float wait = timer.Equals(0.0f) ? 0.0f : timer / fadeTimer;
            // The panel is set to half alpha only inside the loop, so with a zero fadeTimer the
            // panel keeps its old alpha while the text jumps straight to full.
            TopImage.color = new Color(TopImage.color.r, TopImage.color.g, TopImage.color.b, 0.5f);
            TopText.color = new Color(TopText.color.r, TopText.color.g, TopText.color.b, wait);
            timer += Time.deltaTime;
            yield return null;
        }
        TopText.color = new Color(TopText.color.r, TopText.color.g, TopText.color.b, 1);
    }

    public IEnumerator SetBottomText(string text, float fadeTimer)
    {
        BottomText.text = text;
        float timer = 0.0f;
        while (timer < fadeTimer)
        {
            float wait = timer.Equals(0.0f) ? 0.0f : timer / fadeTimer;
            BottomImage.color = new Color(BottomImage.color.r, BottomImage.color.g, BottomImage.color.b, 0.5f);
            BottomText.color = new Color(BottomText.color.r, BottomText.color.g, BottomText.color.b, wait);
            timer += Time.deltaTime;
            yield return null;
        }
        BottomText.color = new Color(BottomText.color.r, BottomText.color.g, BottomText.color.b, 1);
    }

    public static void DisplayEnemyRange(Enemy enemy)
    {
        List<Cell> attackPath = enemy.FindAttackPath(CellGrid.Instance.Cells);
        List<Cell> removeRuns = enemy.RemoveObstaclesFrom(attackPath, new List<Cell> { CellGrid.Instance.Hero.Cell });
        removeRuns.RemoveAll(c => c.IsTaken && !c.Equals(CellGrid.Instance.Hero.Cell));
        foreach (Cell cell in attackPath)
            cell.MarkAsAttackPath();
        // For red enemies, path cells adjacent to the enemy lose their attack-path mark. The
        // attackable marks come after this, so a cell in removeRuns is still marked even when it
        // is next to a red enemy.
        if (enemy.Type.Equals(Enemy.Types.Red))
        {
            foreach (Cell cell in attackPath.FindAll(c => enemy.Cell.CheckAdjacency(c, CellGrid.Instance.Cells)))
                cell.UnMark();
        }
        foreach (Cell cell in removeRuns)
            cell.MarkAsAttackablePath();
    }

    public void MarkNextMovableStep(Cell cell)
    {
        // Stored so StopPulse can unmark the same cell, which means StopPulse needs this to have
        // run first.
        NextCell = cell;
        NextCell.MarkAsReachable();
        // With the static MySquare.dontHighlight set, the cell is still marked reachable but
        // doesn't pulse.
        if (!MySquare.dontHighlight)
        {
            NextCell.Pulsating = true;
            NextCell.CallPulse(0.25f, 2.5f, 0.75f);
        }
    }


    public void StopPulse()
    {
        NextCell.Pulsating = false;
        NextCell.UnMark();
    }

    public void ClearText()
    {
        BottomText.text = string.Empty;
        TopText.text = string.Empty; 
    }

    public static Cell GetCell(int x, int y)
    {
        // This searches every grid cell in turn, and List.Find returns null when no cell has that
        // offset coordinate.
        return CellGrid.Instance.Cells.Find(c => c.OffsetCoord.Equals(new Vector2(x, y)));
    }
}
