/*
 * Shows a score panel that fills its text from ScoreManager's static values each time it is
 * enabled. It then fades in the title and cross, darkens the level and flies the "Score" child up
 * by 1000. CallClose reverses this: the child flies down by 500, title and cross fade out, and the
 * menu lightens. After that the panel deactivates and its colours are reset to opaque.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ScoreMenu : TransitionEffects
{
    public Text ScoreText;
    public Text Title;
    public Image Cross;

    void Start()
    {
        // Unity runs Start after the first OnEnable, but before Open's 0.3 s wait ends. So the
        // first fade-in still starts from clear.
        Color clear = new Color(1, 1, 1, 0);
        Title.color = clear;
        Cross.color = clear;
    }

    void OnEnable()
    {
        UpdateText();
        StartCoroutine(Open());
    }

    public void CallClose()
    {
        StartCoroutine(Close());
    }

    IEnumerator Open()
    {   
        yield return new WaitForSeconds(0.3f);
        Color targetColor = new Color(1,1,1,1);
        // The Lerp only closes a share of the gap each frame, about 1/6 at 60 fps, so alpha never
        // exactly reaches 1. That is why the loop stops at 0.95.
        while (Title.color.a < 0.95f)
        {
            Title.color = Color.Lerp(Title.color, targetColor, 10 * Time.deltaTime);
            Cross.color = Color.Lerp(Cross.color, targetColor, 10 * Time.deltaTime);
            yield return null;
        }

        yield return StartCoroutine(LevelDarken(1, 0.1f));
        yield return FlyIn(transform.Find("Score").position, new Vector2(0, 1000), transform.Find("Score"),4f);
    }

    IEnumerator Close()
    {   
        yield return FlyIn(transform.Find("Score").position, new Vector2(0, -500), transform.Find("Score"), 4f);
        // With factor 50 × deltaTime, any frame longer than 0.02 s reaches clear at once, because
        // Lerp clamps.
        while (Title.color.a > 0.001f)
        {
            Color clear = new Color(1, 1, 1, 0);
            Title.color = Color.Lerp(Title.color, clear, 50 * Time.deltaTime);
            Cross.color = Color.Lerp(Cross.color, clear, 50 * Time.deltaTime);
            yield return null;
        }
        
        yield return StartCoroutine(MenuLighten(0, 2));
        // Deactivating the object ends this coroutine, so the colours below are set in the same
        // frame it is hidden.
        this.gameObject.SetActive(false);
        Title.color = new Color(1, 1, 1, 1);
        Cross.color = new Color(1, 1, 1, 1);
    }

    void UpdateText()
    {
        // Each kill adds 30, as in ScoreManager.TotalScore: 25 kills add 750.
        ScoreText.text = "No Upgrades: " + ScoreManager.NoUpgrades + "\t\t\t\t(+" + ScoreManager.NoUpgrades * 1000 + ")" +
                        "\nLevel: " + ScoreManager.Level + "\t\t\t\t\t\t(+" + ScoreManager.Level * 1000 + ")" +
                        "\nKillCount: " + ScoreManager.KillCount + "\t\t\t\t\t(+" + ScoreManager.KillCount * 30 + ")" +
                        "\nTotal: " + ScoreManager.TotalScore;
    }
}
