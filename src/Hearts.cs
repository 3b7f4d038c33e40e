/*
 * Builds a row or column of heart icons under this object and keeps them matched to the hero's hit
 * points on the cell grid. InitializingLives creates one heart per total hit point, and AddHeart
 * adds one more. Both place every heart at FirstHeart and then step it by Spacing. UpdateHealth
 * and RemoveHeart index hearts from the end of the list, so the list must already hold at least
 * TotalHitPoints hearts; InitializingLives has to run first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Hearts : MonoBehaviour
{
    [SerializeField]
    private GameObject _heart;
    public Vector2 FirstHeart;
    public Alignment Align;

    private List<GameObject> _hearts = new List<GameObject>();

    private float Spacing;

    public enum Alignment
    {
        vertical,
        horizontal
    }

    private void Awake()
    {
        // This is integer division, so a 1080-pixel-wide screen gives a spacing of 67. The iPad
        // branch sets the same value.
        Spacing = Screen.width / 16;
        if (SystemInfo.deviceModel.Contains("iPad"))
        {
            Spacing = Screen.width / 16;
        }
    }

    public void AddHeart()
    {
        GameObject heart = Instantiate(_heart);

        heart.transform.SetParent(transform, false);

        // Resets this container's scale to one each time a heart is added.
        heart.transform.parent.localScale = Vector3.one;
        heart.transform.localScale = new Vector3(0.5f, 0.5f, 1f);

        _hearts.Add(heart);

        // Every heart is depleted and re-placed, then the first HitPoints hearts are refilled, so
        // all of them pulse on each add.
        for (int i = 0; i < _hearts.Count; i++)
        {
            _hearts[i].GetComponent<Heart>().DepleteHeart();
            // Each heart goes back to FirstHeart before its offset is applied, so repeated layouts
            // do not accumulate.
            _hearts[i].transform.localPosition = FirstHeart;
            if (Align.Equals(Alignment.vertical))
            {
                _hearts[i].transform.Translate(new Vector2(0, Spacing * i));
            }
            else if (Align.Equals(Alignment.horizontal))
            {
                _hearts[i].transform.Translate(new Vector2(Spacing * i, 0f));
            }
        }
        // Throws if HitPoints exceeds the number of hearts.
        for (int i = 0; i < CellGrid.Instance.Hero.HitPoints; i++)
        {
            _hearts[i].GetComponent<Heart>().FillHeart();
        }
    }

    public void InitializingLives()
    {
        for (int i = 0; i < CellGrid.Instance.Hero.TotalHitPoints; i++)
        {
            GameObject heart = Instantiate(_heart);

            heart.transform.SetParent(transform, false);

            heart.transform.parent.localScale = Vector3.one;
            heart.transform.localScale = new Vector3(0.5f, 0.5f, 1f);

            _hearts.Add(heart); 
        }

        for (int i = 0; i < _hearts.Count; i++)
        {
            _hearts[i].GetComponent<Heart>().DepleteHeart();
            _hearts[i].transform.localPosition = FirstHeart;
            if (Align.Equals(Alignment.vertical))
            {
                _hearts[i].transform.Translate(new Vector2(0, Spacing * i));
            }
            else if (Align.Equals(Alignment.horizontal))
            {
                _hearts[i].transform.Translate(new Vector2(Spacing * i, 0f));
            }

            
        }

        UpdateHealth();
    }

    public void UpdateHealth()
    {
        List<GameObject> _reversedHearts = new List<GameObject>(_hearts);
        _reversedHearts.Reverse();
        // Example: with 5 total and 3 hit points, the reversed copy depletes the last 2 hearts,
        // and then the first 3 are filled.
        if (CellGrid.Instance.Hero.HitPoints < CellGrid.Instance.Hero.TotalHitPoints)
        {
            for (int i = 0; i < CellGrid.Instance.Hero.TotalHitPoints - CellGrid.Instance.Hero.HitPoints; i++)
            {
                _reversedHearts[i].GetComponent<Heart>().DepleteHeart();
            }
            for (int i = 0; i < CellGrid.Instance.Hero.HitPoints; i++)
            {
                _hearts[i].GetComponent<Heart>().FillHeart();
            }
        }
        else
        {
            // At full health nothing is depleted; only the first HitPoints hearts are filled.
            for (int i = 0; i < CellGrid.Instance.Hero.HitPoints; i++)
            {
                _hearts[i].GetComponent<Heart>().FillHeart();
            }
        }

    }

    public void RemoveHeart()
    {
        List<GameObject> _reversedHearts = new List<GameObject>(_hearts);
        _reversedHearts.Reverse();
        // Depletes TotalHitPoints hearts counted from the end, which is every heart when the list
        // holds exactly that many.
        for (int i = 0; i < CellGrid.Instance.Hero.TotalHitPoints; i++)
        {
            _reversedHearts[i].GetComponent<Heart>().DepleteHeart();
        }
    }
}
