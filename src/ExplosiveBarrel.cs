/*
 * Runs an explosive barrel. The hero first shoots it, then Defend is called with 1 on every unit
 * within Radius rings of the barrel's cell, a scaling and fading poof plays, and the barrel is
 * sent to a kill stack before the hero's turn ends. ShowRange marks the same area as a preview.
 * The poofing flag links ExplosionAnimation to Explode, which waits for the flag to clear before
 * ending the turn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ExplosiveBarrel : MonoBehaviour
{
    public int Radius;
    public Cell Cell;
    public GameObject ExplosionPoof;
    public bool InstaDestroy;
    private bool poofing;
    public bool Selected;
    /// <summary>
    /// Static flag set from outside; the next barrel to update explodes and clears the flag. A board
    /// holds one barrel, the one CellGrid.Explosives names.
    /// </summary>
    public static bool tutExplosion = false;


    /// <summary>
    /// Wraps Explode in StartCoroutine so it can be triggered from ordinary, non-coroutine code.
    /// </summary>
    public void CallExplode()
    {
        StartCoroutine(Explode());
    }

    void Update()
    {
        if (tutExplosion)
        {
            StartCoroutine(Explode());
            tutExplosion = false;
        }
    }


    public IEnumerator Explode()
    { 

        HeroAnimator.HeroSmoke = true;
        // The blast only starts once the hero's shot at this cell has finished.
        yield return StartCoroutine(CellGrid.GetHero().Shoot(Cell));
        // Units are gathered before the cell is cleared, and the barrel's own cell is never part
        // of the area.
        var unitsInRange = GetAllUnitsInRange();

        Cell.UnMark();
        Cell.IsTaken = false;
        Cell.IsExplosive = false;

        StartCoroutine(AudioManager.PlaySound(AudioManager.Instance.general, AudioManager.Instance.Explosion, 0));

        ScreenShake.shake = true;
        StartCoroutine(ExplosionAnimation(1.5f, new Vector2(0.75f, 0.75f), 1f, 1f));
        // This counts units of player 1 that have one hit point left when the blast hits. The cast
        // requires each of them to be an Enemy.
        var barrelKills = unitsInRange.FindAll(u => u.HitPoints.Equals(1) && u.PlayerNumber.Equals(1)).ToList().ConvertAll(u => (Enemy)u);
        DataManager.SetValue(AchievementManager.Trackers.barrelKills, DataManager.GetInt(AchievementManager.Trackers.barrelKills) + barrelKills.Count);
        AchievementManager.Instance.ExplosiveBarrelKills(barrelKills);

        yield return new WaitForSeconds(.1f);
        foreach (var unit in unitsInRange)
        {
            // Units of player 0 also refresh the lives display and play a random jump.
            StartCoroutine(unit.Defend(Cell, 1));

            if (unit.PlayerNumber.Equals(0))
            {
                CellGrid.Instance.Lives.UpdateHealth();
                StartCoroutine(unit.Animator.RandomJump());
            }
        }

        if (InstaDestroy)
        {
            GetComponent<SpriteRenderer>().enabled = false;
        }

        StartCoroutine(GameObject.Find("ExplodedBarrels").GetComponent<KillStacks>().MoveStack(transform, 20));

        GameObject shadow = transform.Find("Shadow").gameObject;
        shadow.SetActive(false);
        

        // Ending the turn waits until ExplosionAnimation clears poofing, so the turn never ends in
        // the middle of the poof.
        yield return new WaitUntil(() => NotPoofing());

        CellGrid.Instance.Hero.CellGridEndTurn();

        if (InstaDestroy)
        {
            // Destroy comes after the turn has ended, as the last step of the coroutine.
            Destroy(gameObject);
        }
	}

    public bool NotPoofing()
    {
        return !poofing;
    }

    public IEnumerator ExplosionAnimation(float speed, Vector2 height, float alphaHeight, float startAlpha)
    {
        poofing = true;
        GameObject poof = Instantiate(ExplosionPoof);
        poof.transform.position = transform.position;


        var sprite = poof.GetComponent<SpriteRenderer>();
        // AdditionTurn flips on each blast that happens during a range attack with
        // range.Applied[2] set, and is cleared in every other case.
        if (CellGrid.Instance.Hero.State.Equals(MyHero.States.RangeAttack) && CellGrid.Instance.Hero.range.Applied[2])
        {
            CellGrid.Instance.Hero.AdditionTurn = !CellGrid.Instance.Hero.AdditionTurn;
        }
        else
        {
            CellGrid.Instance.Hero.AdditionTurn = false;
        }
        var start = (Vector2)poof.transform.localScale;

        float time = 0f;
        // The animation lasts 1/speed seconds, for example about 0.67 s at 1.5. The sine phase
        // runs from 0 to π/2, so the scale grows from start by up to height. Because sin(x+π) =
        // -sin(x), alpha falls from startAlpha to startAlpha - alphaHeight, which is 1 to 0 with
        // the values Explode passes.
        while (time <= 1.0f / speed)
        {
            poof.transform.localScale = new Vector3(Mathf.Sin(time * speed * Mathf.PI * 0.5f) * height.x + start.x, Mathf.Sin(time * speed * Mathf.PI * 0.5f) * height.y + start.y);
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, Mathf.Sin((time * speed * Mathf.PI * 0.5f) + Mathf.PI) * alphaHeight + startAlpha);
            time += Time.deltaTime;
            yield return null;
        }

        Destroy(poof);
        poofing = false;
    }


    public List<Unit> GetAllUnitsInRange()
    {
        var allCells = Cell.GetSurroundingCells();

        // Each pass adds the neighbours of every cell gathered so far, growing the area by one
        // ring, and duplicates pile up until Distinct removes them. A Radius of 1 or less keeps
        // only the surrounding cells.
        for (int i = 0; i < Radius - 1; i++)
        {
            var allSurroundingNeighbours = new List<Cell>();
            foreach (var neighbour in allCells)
            {
                allSurroundingNeighbours.AddRange(neighbour.GetSurroundingCells());
            }
            allCells.AddRange(allSurroundingNeighbours);
        }

        allCells = allCells.Distinct().ToList();
        allCells.Remove(Cell);

        var units = new List<Unit>();
        foreach (var neighbour in allCells)
        {
            // Units are matched by OffsetCoord, so the hero and enemies are both collected.
            var unit = CellGrid.Instance.Units.Find(u => u.Cell.OffsetCoord.Equals(neighbour.OffsetCoord));
            if (unit != null)
                units.Add(unit);
        }

        // Records the blast size for achievements as 2, 3 or 4 (four or more). A count of 0 or 1
        // leaves the previous value in place.
        if (units.Count == 2)
            AchievementManager.enemyCount = 2;
        if (units.Count == 3)
            AchievementManager.enemyCount = 3;
        if (units.Count >= 4)
            AchievementManager.enemyCount = 4;


        return units;
    }

    public void ShowRange(bool on)
    {
        Selected = on;
        // Every cell's mark is cleared first, then the same area GetAllUnitsInRange uses is
        // rebuilt.
        CellGrid.Instance.Cells.ForEach(c => c.UnMark());
        var allCells = Cell.GetSurroundingCells();

        for (int i = 0; i < Radius - 1; i++)
        {
            var allSurroundingNeighbours = new List<Cell>();
            foreach (var neighbour in allCells)
            {
                allSurroundingNeighbours.AddRange(neighbour.GetSurroundingCells());
            }
            allCells.AddRange(allSurroundingNeighbours);
        }

        allCells = allCells.Distinct().ToList();
        allCells.Remove(Cell);

        foreach (var neighbour in allCells)
        {
            if (on)
            {
                // Free cells and cells holding a unit get the attackable mark, while taken cells
                // without a unit get the attack-path mark.
                if ((neighbour.IsTaken && CellGrid.Instance.Units.Find(u => u.Cell.OffsetCoord.Equals(neighbour.OffsetCoord))) || !neighbour.IsTaken)
                    neighbour.MarkAsAttackablePath();
                else
                    neighbour.MarkAsAttackPath();
            }
            else
                neighbour.UnMark();

        }
    }
}
