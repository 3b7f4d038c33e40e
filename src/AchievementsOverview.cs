/*
 * Builds the achievements panel each time it is enabled. It gathers the Text labels under Scroll
 * View/Viewport/Content and the buttons tagged "Achievement", saves each label's raw text, fills
 * in goal and tracker placeholders, ticks or clears each achievement's Toggle, and writes a
 * completion percentage. Open then stacks the buttons downward from HighestButton and flies the
 * panel in. Close flies it out, puts the saved raw texts back and deactivates the object, so the
 * next enable starts again from unfilled placeholders.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class AchievementsOverview : TransitionEffects
{
    /// <summary>
    /// Transforms of the active objects tagged "Achievement"; their order in this list is the order
    /// Open stacks them from top to bottom.
    /// </summary>
    private List<UnityEngine.Transform> buttonPositions;
    private List<Text> texts;
    /// <summary>
    /// Raw label texts saved before any placeholder replacement, each at the same index as its
    /// label in texts, so Close can restore them.
    /// </summary>
    public List<string> storedTexts;
    public Text ScoreText;
    /// <summary>
    /// Local position of the first button; each following button sits Spacing units lower.
    /// </summary>
    public Vector2 HighestButton;
    public float Spacing;
    private int totalAchievements;
    private int completedAchievements;


    void Start()
    {


    }

    void OnEnable()
    {
        texts = new List<Text>();
        totalAchievements = 0;
        completedAchievements = 0;
        storedTexts = new List<string>();

        buttonPositions = new List<UnityEngine.Transform>();

        // GetComponentsInChildren also returns the Text on Content itself, which UpdateAchieved
        // uses for the percentage, so texts holds one more entry than there are achievement
        // labels.
        texts = transform.Find("Scroll View").Find("Viewport").Find("Content").GetComponentsInChildren<Text>().ToList();
        GameObject.FindGameObjectsWithTag("Achievement").ToList().ForEach(a =>
        {
            buttonPositions.Add(a.transform);
        });

        // The order matters: UpdateText must save the raw strings before anything is replaced, and
        // UpdateAchieved must reorder buttonPositions before Open lays the buttons out.
        UpdateText();
        UpdateTrackers();
        UpdateAchieved();

        StartCoroutine(Open());
    }

    public void CallClose()
    {
        StartCoroutine(Close());
    }

    IEnumerator Open()
    {
        if (CellGrid.Instance != null)
        {
            // When a grid exists in the scene, it is switched into a menu state built around its
            // current state.
            CellGrid.Instance.CellGridState = new CellGridStateMenu(CellGrid.Instance, CellGrid.Instance.CellGridState);
        }
        for(int i = 0; i < buttonPositions.Count; i++)
        { 
            // Example: with HighestButton at (0, 200) and Spacing 50, the third button (i = 2)
            // lands at local (0, 100).
            buttonPositions[i].localPosition = new Vector2(HighestButton.x, HighestButton.y - (Spacing * i));
        }

        // The background darkening finishes before the panel starts flying toward the origin.
        yield return StartCoroutine(LevelDarken(1f, 0.1f));
        yield return FlyIn(transform.position, Vector2.zero, transform, 4f);
    }

    IEnumerator Close()
    {
        // The panel flies to local (0, -500), and the lightening finishes before the labels are
        // restored and the object is deactivated.
        yield return FlyIn(transform.localPosition, new Vector2(0, -500f), transform, 4f);
        yield return StartCoroutine(MenuLighten(0f, 2f));

        Debug.Log(storedTexts.Count);
        Debug.Log(texts.Count);
        // Each label gets its raw placeholder text back by index; the pairing holds because
        // storedTexts was filled in the same order as texts.
        for(int i =0; i < storedTexts.Count; i++)
        {
            texts[i].text = storedTexts[i];
        }

        this.gameObject.SetActive(false);
    }

    void UpdateText()
    {
        foreach (Text text in texts)
        {
            // The raw text is saved before the first replacement changes it.
            storedTexts.Add(text.text);
            // Each placeholder name becomes the matching goal value from the AchievementManager
            // instance; a label that contains none of these names is left as it is.
            text.text = text.text.Replace("ConsecutiveKills_1", AchievementManager.Instance.ConsecutiveKills_1.ToString());
            text.text = text.text.Replace("ConsecutiveKills_2", AchievementManager.Instance.ConsecutiveKills_2.ToString());
            text.text = text.text.Replace("ConsecutiveKills_3", AchievementManager.Instance.ConsecutiveKills_3.ToString());
            text.text = text.text.Replace("ReachWithoutUpgrade_1", AchievementManager.Instance.ReachWithoutUpgrade_1.ToString());
            text.text = text.text.Replace("ReachWithoutUpgrade_2", AchievementManager.Instance.ReachWithoutUpgrade_2.ToString());
            text.text = text.text.Replace("ReachWithoutUpgrade_3", AchievementManager.Instance.ReachWithoutUpgrade_3.ToString());
            text.text = text.text.Replace("ReachWithoutKillingYellow", AchievementManager.Instance.ReachWithoutKillingYellow.ToString());
            text.text = text.text.Replace("ReachWithoutKillingBlue", AchievementManager.Instance.ReachWithoutKillingBlue.ToString());
            text.text = text.text.Replace("ReachWithoutKillingOrange", AchievementManager.Instance.ReachWithoutKillingOrange.ToString());
            text.text = text.text.Replace("ReachWithoutKillingRed", AchievementManager.Instance.ReachWithoutKillingRed.ToString());
            text.text = text.text.Replace("LevelReach_1", AchievementManager.Instance.LevelReach_1.ToString());
            text.text = text.text.Replace("LevelReach_2", AchievementManager.Instance.LevelReach_2.ToString());
            text.text = text.text.Replace("LevelReach_3", AchievementManager.Instance.LevelReach_3.ToString());
            text.text = text.text.Replace("KillAmount_1", AchievementManager.Instance.KillAmount_1.ToString());
            text.text = text.text.Replace("KillAmount_2", AchievementManager.Instance.KillAmount_2.ToString());
            text.text = text.text.Replace("KillAmount_3", AchievementManager.Instance.KillAmount_3.ToString());
            text.text = text.text.Replace("JumpKillYellow", AchievementManager.Instance.JumpKillYellow.ToString());
            text.text = text.text.Replace("JumpKillBlue", AchievementManager.Instance.JumpKillBlue.ToString());
            text.text = text.text.Replace("JumpKillOrange", AchievementManager.Instance.JumpKillOrange.ToString());
            text.text = text.text.Replace("JumpKillRed", AchievementManager.Instance.JumpKillRed.ToString());
            text.text = text.text.Replace("RangeKillYellow", AchievementManager.Instance.RangeKillYellow.ToString());
            text.text = text.text.Replace("RangeKillBlue", AchievementManager.Instance.RangeKillBlue.ToString());
            text.text = text.text.Replace("RangeKillOrange", AchievementManager.Instance.RangeKillOrange.ToString());
            text.text = text.text.Replace("RangeKillRed", AchievementManager.Instance.RangeKillRed.ToString());
            text.text = text.text.Replace("ExploseKill1", AchievementManager.Instance.ExploseKill1.ToString());
            text.text = text.text.Replace("ExploseKill2", AchievementManager.Instance.ExploseKill2.ToString());
            text.text = text.text.Replace("ExploseKill3", AchievementManager.Instance.ExploseKill3.ToString());
            text.text = text.text.Replace("ExploseMultiKill1", AchievementManager.Instance.ExploseMultiKill1.ToString());
            text.text = text.text.Replace("ExploseMultiKill2", AchievementManager.Instance.ExploseMultiKill2.ToString());
            text.text = text.text.Replace("ExploseMultiKill3", AchievementManager.Instance.ExploseMultiKill3.ToString());
        }
    }
    void UpdateTrackers()
    {   
        foreach (Text text in texts)
        {
            // Progress placeholders are filled from static AchievementManager counters, except
            // explosive kills, which are read from saved data through DataManager.
            text.text = text.text.Replace("cKillTracker", AchievementManager.ConsecutiveKills_M.ToString());
            text.text = text.text.Replace("explosivekill", DataManager.GetInt(AchievementManager.Trackers.barrelKills).ToString());
            text.text = text.text.Replace("jBlueTracker", AchievementManager.JumpBlue.ToString());
            text.text = text.text.Replace("jYellowTracker", AchievementManager.JumpYellow.ToString());
            text.text = text.text.Replace("jOrangeTracker", AchievementManager.JumpOrange.ToString());
            text.text = text.text.Replace("jRedTracker", AchievementManager.JumpRed.ToString());
            text.text = text.text.Replace("rBlueTracker", AchievementManager.RangeBlue.ToString());
            text.text = text.text.Replace("rYellowTracker", AchievementManager.RangeYellow.ToString());
            text.text = text.text.Replace("rOrangeTracker", AchievementManager.RangeOrange.ToString());
            text.text = text.text.Replace("rRedTracker", AchievementManager.RangeRed.ToString());
        }
    }
    void UpdateAchieved()
    {
        foreach (Text text in texts)
        {
            // Labels carry a tag from "<1>" to "<33>". Tag n maps to achievement index n - 1, so
            // "<5>" checks DataManager.Achievements value 4.
            for (int i = 0; i < 33; i++)
            {
                if (text.text.Contains("<" + (i + 1) + ">"))
                {
                    // The tag is removed from the shown text whether or not the achievement is
                    // earned.
                    text.text = text.text.Replace("<" + (i + 1) + ">", string.Empty);

                    if (!AchievementManager.DoesNotHaveAchievement((DataManager.Achievements)i))
                    {
                        text.transform.parent.Find("Image").GetComponent<Toggle>().ForceOn();

                        // For an earned achievement, the text from the first '[' through the next
                        // ']' is dropped, then any "Progress:" left over. For example, "Kill 10
                        // [Progress: 4/10] foes" becomes "Kill 10  foes".
                        if (text.text.Contains('['))
                        {
                            string[] tempStrings = text.text.Split('[');

                            string[] tempSplit2 = tempStrings[1].Split(']');

                            text.text = tempStrings[0] + tempSplit2[1];
                            text.text = text.text.Replace("Progress:", string.Empty);
                        }

                        Debug.Log(DataManager.GetString(DataManager.Settings.moveBottom));
                        // The moveBottom setting is stored as a string and parsed here. When it is
                        // true, each earned achievement's button is moved to the end of
                        // buttonPositions, so Open places earned buttons below the unearned ones.
                        if (bool.Parse(DataManager.GetString(DataManager.Settings.moveBottom)))
                        {
                            // Finds the button whose transform is this label's parent.
                            int index = buttonPositions.FindIndex(b => b.Equals(text.transform.parent));

                            UnityEngine.Transform temp = buttonPositions[index];
                            buttonPositions.RemoveAt(index);
                            buttonPositions.Add(temp);
                        }
                        completedAchievements++;
                    }
                    else
                    {
                        text.transform.parent.Find("Image").GetComponent<Toggle>().ForceOff();
                    }
                }
            }
        }
        // One is subtracted for Content's own Text, which is not an achievement label.
        totalAchievements = texts.Count - 1;
        // Example: 10 earned out of 33 gives 10 / 33 * 100 ≈ 30.30, shown as "30.3".
        float percentage = (float)completedAchievements / totalAchievements * 100;
        // The "#.##" format renders zero as an empty string, so zero gets its own branch that
        // shows "0".
        if (percentage.Equals(0f))
        {
            transform.Find("Scroll View").Find("Viewport").Find("Content").GetComponent<Text>().text = "Completed " + 0 + "%";
        }
        else
        { 
            transform.Find("Scroll View").Find("Viewport").Find("Content").GetComponent<Text>().text = "Completed " + percentage.ToString("#.##") + "%";
        }
    }
}
