/*
 * Drives the player's hero on the grid. Three Ability objects count the uses of jump, ranged
 * attack and heal, and their UI buttons call AbilityFunction, which sets the hero's State and
 * rebuilds the grid's selection state through Clicked. State then decides which cells
 * GetMoveDestination, FindAttackPath and RemoveObstaclesFrom return. RangeAttack, Heal and
 * AutoAttack end through CellGridEndTurn, which resets State to Move. ItemPickUp refills abilities
 * from items on the hero's cell, and in Main mode an empty ability is refilled from a restock
 * count kept in PlayerPrefs. UpdateAbility redraws the buttons and rebinds their click handlers,
 * so it runs after changes to Amount, Active or HitPoints.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
///     User Controlled Unit
/// </summary>
public class MyHero : Unit
{
    /// <summary>
    /// Gates each of the ten pulses in Ability.Pulsate; it is checked before every pulse, so
    /// clearing it ends the sequence at the next check.
    /// </summary>
    public static bool pulsateButton;
    
    /// <summary>
    ///     Special Attacks made by the hero
    /// </summary>
    public enum Abilities
    {
        jump,
        range,
        heal
    }

    /// <summary>
    ///     State of Hero
    /// </summary>
    public enum States
    {
        Move,
        Jump,
        RangeAttack,
        Heal
    }


    /// <summary>
    /// Selects the cell filters in GetMoveDestination, FindAttackPath and RemoveObstaclesFrom; the
    /// value Heal also makes AbilityFunction ignore presses while the heal coroutine runs.
    /// </summary>
    public States State;

    /// <summary>
    /// Upper bound for HitPoints in Heal. While HitPoints equals it, the Heal button is drawn
    /// dimmed and gets no click handler unless it is an empty Main-mode restock button.
    /// </summary>
    public int TotalHitPoints;
    private GameObject _lives;
    /// <summary>
    /// Becomes true once the hero is the only unit left in CellGrid.Instance.Units after a ranged
    /// or automatic attack; Update then sets GlowMaterial.clear every frame while it stays true.
    /// </summary>
    public bool levelCleared = false;
    public bool UsedAdditionalAction = false;
    /// <summary>
    /// Awake reads a MeshCollider under it and OnTurnEnd clears its SpriteRenderer sprite, so it
    /// must be assigned before the hero wakes.
    /// </summary>
    public GameObject Model;

    /// <summary>
    ///     Supporting class to track Abilities
    /// </summary>
    [Serializable]
    public class Ability
    {
        /// <summary>
        /// True while Jump or Range is toggled on; the button then reads " Cancel" and shows its
        /// cross. AbilityFunction never toggles it for Heal, which is used at once.
        /// </summary>
        public bool Active;
        /// <summary>
        /// Uses left. Pickups clamp it to Max and restocks set it to Max; at 0 in Main mode the
        /// button becomes a restock button.
        /// </summary>
        public int Amount;
        public List<bool> Unlockables = new List<bool>();
        /// <summary>
        /// Upgrade flags read by index: index 1 refills this ability to Max when an automatic
        /// attack hits three or more enemies, and index 2 makes the matching action flip
        /// AdditionTurn instead of clearing it.
        /// </summary>
        public List<bool> Applied = new List<bool>{ false, false, false};
        public MyHero User;
        /// <summary>
        /// Found in the constructor by the name Name + "Button".
        /// </summary>
        public Button Button;
        public string Name;
        /// <summary>
        /// Set after a restock in AbilityFunction. PulsateRestock checks it only at the top of each
        /// round, so the current pulse and its two-second wait still finish.
        /// </summary>
        private bool Restocked;
        public int Max;
        /// <summary>
        /// Bonus added to the jump reach and to the ranged reach, and the hit points one Heal
        /// restores.
        /// </summary>
        public int Upgrade = 1;
        /// <summary>
        /// Uses gained from one item pickup, before clamping to Max.
        /// </summary>
        public int Pickup = 1;
        public List<int> TimesUpgraded = new List<int> {0, 0, 0};

        public static bool pulsateFirst = false;

        /// <summary>
        ///     Ability Constructor
        /// </summary>
        /// <param name="_user">Current Hero</param>
        /// <param name="_name">Name of specific Ability</param>
        /// <param name="_max">Maximum Uses for Cell</param>
        public Ability(MyHero _user, string _name, int _max)
        {
            User = _user;
            Name = _name;
            Max = _max;
            // The scene needs an active object named Name plus "Button" (such as JumpButton) with
            // a Button component; GameObject.Find returns null otherwise, and GetComponent then
            // throws.
            Button = GameObject.Find(Name+"Button").GetComponent<Button>();
        }

        /// <summary>
        /// Grows the ItemButton by up to ButtonScaler and back once. With speed 2, the sine peaks
        /// at t = 0.25 s and returns to zero at 0.5 s. The loop bound sits just past that half
        /// period, so the last frames may dip slightly below the start scale before the reset
        /// restores it. The new Vector3 has z = 0.
        /// </summary>
        private IEnumerator PulseRestock()
        {
            var speed = 2;
            var time = 0f;
            var target = GameObject.Find("ItemButton").GetComponent<Button>();
            var start = target.transform.localScale;
            while (time <= 0.5128205f)
            {
                target.transform.localScale = new Vector3(
                    Mathf.Sin(time * Mathf.PI * speed) * CellGrid.Instance.Hero.ButtonScaler.x + start.x,
                    Mathf.Sin(time * Mathf.PI * speed) * CellGrid.Instance.Hero.ButtonScaler.y + start.y);

                time += Time.deltaTime;
                yield return null;
            }

            target.transform.localScale = start;
        }

        private IEnumerator PulsateRestock()
        {
            // Repeats the same single pulse every two seconds on the button whose name was stored
            // under the PulsateRestock key. It looks the button up again each round and stops once
            // Restocked is set.
            while (!Restocked)
            {
                var speed = 2;
                var time = 0f;
                var target = GameObject.Find(PlayerPrefs.GetString("PulsateRestock") + "Button").GetComponent<Button>();
                var start = target.transform.localScale;
                while (time <= 0.5128205f)
                {
                    target.transform.localScale = new Vector3(
                        Mathf.Sin(time * Mathf.PI * speed) * CellGrid.Instance.Hero.ButtonScaler.x + start.x,
                        Mathf.Sin(time * Mathf.PI * speed) * CellGrid.Instance.Hero.ButtonScaler.y + start.y);

                    time += Time.deltaTime;
                    yield return null;
                }

                target.transform.localScale = start;
                yield return new WaitForSeconds(2f);
            }
        }

        /// <summary>
        ///     Attached to Hero Button
        /// </summary>
        public void AbilityFunction()
        {
            // Out of uses with no restocks left in Main mode: the press only clears the highlight,
            // requests the darkened item overlay and plays a click. Amount stays 0, so neither
            // later block runs.
            if (Amount == 0 && PlayerPrefs.GetInt("Restocks") == 0 &&
            CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Main))
            {
                CellGrid.Instance.Highlighted = null;
                ItemOverlay.darkenOverlay = true;
                // GetInt returns 0 for a missing key, so this runs until FirstPulse is stored as 1
                // just below. The pulsing restock hint therefore starts once per saved
                // preferences, on whichever empty ability was pressed first.
                if(PlayerPrefs.GetInt("FirstPulse") == 0 || !PlayerPrefs.HasKey("FirstPulse"))
                {
                    PlayerPrefs.SetString("PulsateRestock", Name);
                    User.StartCoroutine(PulsateRestock());
                    PlayerPrefs.SetInt("FirstPulse", 1);
                }
                User.StartCoroutine(AudioManager.PlaySound(CellGrid.Instance.Hero.Audio, AudioManager.Instance.Button, 0f));
                
            }
            // Spends one stored restock and refills the ability to Max. The three blocks are
            // separate ifs, so after the refill Amount is positive and the Amount > 0 block runs
            // in the same press. That block selects Jump or Range, or uses Heal, if the hero is
            // not moving.
            if (Amount == 0 && PlayerPrefs.GetInt("Restocks") > 0 &&  
            CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Main))
            {
                CellGrid.Instance.Highlighted = null;
                PlayerPrefs.SetInt("Restocks", PlayerPrefs.GetInt("Restocks") - 1);
                Amount = Max;
                Restocks.updateRestock = true;
                User.UpdateAbility();
                User.Animator.CallRandomJump();
                User.StartCoroutine(PulseRestock());
                Restocked = true;

                User.StartCoroutine(AudioManager.PlaySound(AudioManager.Instance.general, 
                AudioManager.Instance.MenuAnimation, 0f));

                // Pulses the matching button on the grid's hero, chosen by name; any other name
                // gets no pulse.
                if (Name == "Heal")
                {
                    User.PulseButton(CellGrid.Instance.Hero.heal);
                }
                if (Name == "Range")
                {
                    User.PulseButton(CellGrid.Instance.Hero.range);
                }
                if (Name == "Jump")
                {
                    User.PulseButton(CellGrid.Instance.Hero.jump);
                }

            }
            if (Amount > 0)
            {
                CellGrid.Instance.Highlighted = null;
                // Heal sets State to Heal until CellGridEndTurn resets it, so presses during the
                // heal animation are ignored.
                if (User.State.Equals(States.Heal)) return;
                if (CellGrid.Instance.Explosives != null && CellGrid.Instance.Explosives.Selected) 
                {
                    CellGrid.Instance.Explosives.ShowRange(false);
                }
                // Nothing else changes while the animator reports movement, although the highlight
                // was already cleared above.
                if (User.Animator.NotMoving())
                {

                    if (CellGrid.Instance.Hero.HitPoints != 0)
                    {
                        User.Animator.CallRandomJump();
                    }
                        

                    // UpdateAbility reads this flag and then disables the Image and Button
                    // components on every ability button.
                    if (Name == "Video")
                    {
                        MyHero.freeItemOverlay = true;
                    }
                    // Jump and Range toggle: a second press sets Active back to false, and the
                    // else branch returns the hero to Move.
                    if (!Name.Equals("Heal"))
                    {
                        CellGrid.Instance.Highlighted = null;
                        User.State = States.Move;
                        Active = !Active;
                    }

                    if (Active || Name.Equals("Heal"))
                    {
                        // Only Heal spends a use here and acts at once; Jump and Range just change
                        // State, and in the tutorial they also mark their cells.
                        switch (Name)
                        {
                            case "Jump":
                                User.State = States.Jump;
                                if (CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Tutorial))
                                {
                                    User.MarkMovementPath();                                    
                                }
                                break;

                            case "Range":
                                User.State = States.RangeAttack;
                                if (CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Tutorial))
                                {
                                    User.MarkAttackRangePath();
                                }
                                break;

                            case "Heal":
                                CellGrid.Instance.Highlighted = null;
                                User.State = States.Move;
                                // StartCoroutine runs Heal up to its first yield before returning.
                                // By the time Amount is decremented, State is therefore already
                                // Heal, the button is disabled and HitPoints has been raised.
                                User.CallHeal();
                                Amount--;                                
                                break;
                        }
                        User.SetModelState(Name);

                        // Selecting one ability switches every other one off, so after this path
                        // at most one button shows Cancel.
                        foreach (var a in User._abilities)
                        {
                            if (!a.Equals(this))
                            {
                                a.Active = false;
                            }
                        }
                    }
                    else
                    {
                        User.State = States.Move;
                        User.SetModelState("Move");
                    }

                    // Rebuilds the grid's selection state so the new State is used. In the
                    // tutorial the pressed button is then made non-interactable instead of all
                    // buttons being redrawn.
                    User.Clicked();

                    if (CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Tutorial))
                    {
                        Button.interactable = false;
                    }
                    else
                    {
                        User.UpdateAbility();
                    }
                }
            
            }

        }

        /// <summary>
        ///     Called after all abilities have been assessed for the current turn
        /// </summary>
        public void OnTurnEnd()
        {
            Active = false; //Remove active Abilities
            // Each ability's hook calls UpdateAbility, which redraws all three buttons, so a turn
            // end redraws them once per ability.
            User.UpdateAbility();
        }

        /// <summary>
        ///     Call upon Restart of level
        /// </summary>
        public void OnTurnRestart()
        {
            // Like OnTurnEnd, a restart cancels any selection without touching Amount.
            Active = false;
            User.UpdateAbility();
        }

        /// <summary>
        ///     Called at the start of the hero's turn
        /// </summary>
        public void OnTurnStart()
        {
            // Only redraws the buttons; Active keeps its value.
            User.UpdateAbility();
        }

        /// <summary>
        ///     Pulse size over time.
        /// </summary>
        /// <param name="target">Object being affected</param>
        /// <param name="height">Scale on peak </param>
        /// <param name="speed">Time taken to pulse</param>
        public IEnumerator Pulse(Transform target, Vector2 height, float speed, Vector2 start)
        {

            // Scale follows start + sin(time·π·speed)·height while time ≤ 1/speed, which is one
            // half sine period. With speed 2, it lasts 0.5 s and peaks at start + height at 0.25
            // s. The last frame can run past the half period, so the scale is reset to start
            // afterwards; the new Vector3 sets z to 0.
            var time = 0f;
            while (time <= 1f / speed)
            {
                target.localScale = new Vector3(Mathf.Sin(time * Mathf.PI * speed) * height.x + start.x,
                    Mathf.Sin(time * Mathf.PI * speed) * height.y + start.y);
                time += Time.deltaTime;
                yield return null;
            }

            target.localScale = start;
        }

        public IEnumerator Pulsate(Transform target, Vector2 height, float speed, Vector2 start)
        {
            // Ten copies of the Pulse loop, each gated by pulsateButton and each followed by a
            // two-second wait except the last. The waits sit inside the blocks, so once the flag
            // reads false every remaining check runs in the same frame and the coroutine ends.
            if (MyHero.pulsateButton)
            {
                var time = 0f;
                while (time <= 1f / speed)
                {
                    target.localScale = new Vector3(Mathf.Sin(time * Mathf.PI * speed) * height.x + start.x,
                        Mathf.Sin(time * Mathf.PI * speed) * height.y + start.y);
                    time += Time.deltaTime;
                    yield return null;
                }

                target.localScale = start;

                yield return new WaitForSeconds(2f);
            }
            if (MyHero.pulsateButton)
            {
                var time = 0f;
                while (time <= 1f / speed)
                {
                    target.localScale = new Vector3(Mathf.Sin(time * Mathf.PI * speed) * height.x + start.x,
                        Mathf.Sin(time * Mathf.PI * speed) * height.y + start.y);
                    time += Time.deltaTime;
                    yield return null;
                }

                target.localScale = start;

                yield return new WaitForSeconds(2f);
            }
            if (MyHero.pulsateButton)
            {
                var time = 0f;
                while (time <= 1f / speed)
                {
                    target.localScale = new Vector3(Mathf.Sin(time * Mathf.PI * speed) * height.x + start.x,
                        Mathf.Sin(time * Mathf.PI * speed) * height.y + start.y);
                    time += Time.deltaTime;
                    yield return null;
                }

                target.localScale = start;

                yield return new WaitForSeconds(2f);
            }
            if (MyHero.pulsateButton)
            {
                var time = 0f;
                while (time <= 1f / speed)
                {
                    target.localScale = new Vector3(Mathf.Sin(time * Mathf.PI * speed) * height.x + start.x,
                        Mathf.Sin(time * Mathf.PI * speed) * height.y + start.y);
                    time += Time.deltaTime;
                    yield return null;
                }

                target.localScale = start;

                yield return new WaitForSeconds(2f);
            }
            if (MyHero.pulsateButton)
            {
                var time = 0f;
                while (time <= 1f / speed)
                {
                    target.localScale = new Vector3(Mathf.Sin(time * Mathf.PI * speed) * height.x + start.x,
                        Mathf.Sin(time * Mathf.PI * speed) * height.y + start.y);
                    time += Time.deltaTime;
                    yield return null;
                }

                target.localScale = start;

                yield return new WaitForSeconds(2f);
            }
            if (MyHero.pulsateButton)
            {
                var time = 0f;
                while (time <= 1f / speed)
                {
                    target.localScale = new Vector3(Mathf.Sin(time * Mathf.PI * speed) * height.x + start.x,
                        Mathf.Sin(time * Mathf.PI * speed) * height.y + start.y);
                    time += Time.deltaTime;
                    yield return null;
                }

                target.localScale = start;

                yield return new WaitForSeconds(2f);
            }
            if (MyHero.pulsateButton)
            {
                var time = 0f;
                while (time <= 1f / speed)
                {
                    target.localScale = new Vector3(Mathf.Sin(time * Mathf.PI * speed) * height.x + start.x,
                        Mathf.Sin(time * Mathf.PI * speed) * height.y + start.y);
                    time += Time.deltaTime;
                    yield return null;
                }

                target.localScale = start;

                yield return new WaitForSeconds(2f);
            }
            if (MyHero.pulsateButton)
            {
                var time = 0f;
                while (time <= 1f / speed)
                {
                    target.localScale = new Vector3(Mathf.Sin(time * Mathf.PI * speed) * height.x + start.x,
                        Mathf.Sin(time * Mathf.PI * speed) * height.y + start.y);
                    time += Time.deltaTime;
                    yield return null;
                }

                target.localScale = start;

                yield return new WaitForSeconds(2f);
            }
            if (MyHero.pulsateButton)
            {
                var time = 0f;
                while (time <= 1f / speed)
                {
                    target.localScale = new Vector3(Mathf.Sin(time * Mathf.PI * speed) * height.x + start.x,
                        Mathf.Sin(time * Mathf.PI * speed) * height.y + start.y);
                    time += Time.deltaTime;
                    yield return null;
                }

                target.localScale = start;

                yield return new WaitForSeconds(2f);
            }
            if (MyHero.pulsateButton)
            {
                var time = 0f;
                while (time <= 1f / speed)
                {
                    target.localScale = new Vector3(Mathf.Sin(time * Mathf.PI * speed) * height.x + start.x,
                        Mathf.Sin(time * Mathf.PI * speed) * height.y + start.y);
                    time += Time.deltaTime;
                    yield return null;
                }

                target.localScale = start;
            }

            
        }

    }

    private Sprite _originSprite;
    /// <summary>
    /// Built in Initialize in the order jump, range, heal. UpdateAbility, the turn hooks and
    /// FindAbility all walk it.
    /// </summary>
    public List<Ability> _abilities;
    public List<Sprite> AbilitiesSprites;
    /// <summary>
    /// Peak scale added to a button during every pulse, for both the ability buttons and the
    /// restock hints.
    /// </summary>
    public Vector2 ButtonScaler;

    public static bool inRange = false;

    public override void Initialize()
    {
        base.Initialize();
        _originSprite = GetComponent<SpriteRenderer>().sprite;
        _lives = GameObject.Find("Lives");

        // base.Initialize runs first, and each ability gets Max 3. Main and Quick start full,
        // Tutorial starts empty, and any other mode keeps the default Amount of 0.
        jump = new Ability(this, "Jump", 3);
        range = new Ability(this, "Range", 3);
        heal = new Ability(this, "Heal", 3);

        switch (CellGrid.Instance.GameMode)
        {
            case CellGrid.GameModes.Main:
            case CellGrid.GameModes.Quick:
                jump.Amount = 3;
                range.Amount = 3;
                heal.Amount = 3;
                break;
            case CellGrid.GameModes.Tutorial:
                jump.Amount = 0;
                range.Amount = 0;
                heal.Amount = 0;
                break;
        }

        // The list must exist before UpdateAbility, which iterates it.
        _abilities = new List<Ability> { jump, range, heal }; //progress in upgrade
        UpdateAbility();
    }

    private void Update()
    {
        if(levelCleared)
        {
            GlowMaterial.clear = true;
        }

        // maxOut is static, so the first hero whose Update runs fills all three abilities to Max
        // and clears the flag for everyone.
        if(maxOut)
        {
            heal.Amount = heal.Max;
            range.Amount = range.Max;
            jump.Amount = jump.Max;
            maxOut = false;
        }
    }

    public static bool maxOut = false;

    /// <summary>
    /// Private, but the nested Ability class can set it; UpdateAbility reads it, and nothing in
    /// this class sets it back to false.
    /// </summary>
    private static bool freeItemOverlay = false;

    /// <summary>
    /// Flipped by CallAutoAttack, RangeAttack and Heal when the matching ability's Applied[2] is
    /// set, and forced to false otherwise.
    /// </summary>
    public bool AdditionTurn { get; set; } = false;

    /// <summary>
    ///     Ability Jump
    /// </summary>
    public Ability jump { get; set; }

    /// <summary>
    ///     Ability Range Attack
    /// </summary>
    public Ability range { get; set; }

    /// <summary>
    ///     Ability Heal
    /// </summary>
    public Ability heal { get; set; }

    /// <summary>
    /// Needs a child named Collider with a BoxCollider and a MeshCollider under Model. Physics then
    /// generates no contacts between that pair.
    /// </summary>
    public void Awake()
    {
        //Ignore physics between body and model
        Physics.IgnoreCollision(transform.Find("Collider").GetComponent<BoxCollider>(),
            Model.GetComponentInChildren<MeshCollider>());
    }

    

    /// <summary>
    ///     At the end of player's actions
    /// </summary>
    public override void OnTurnEnd()
    {
        // Abilities are wound down first; then the model sprite is cleared and State returns to
        // Move before base.OnTurnEnd runs.
        foreach (var a in _abilities)
        {
            a.OnTurnEnd(); //Finish changes to abilities made by hero
        }

        Model.GetComponent<SpriteRenderer>().sprite = null;
        State = States.Move;
        base.OnTurnEnd();
    }

    private IEnumerator StartResetPlacement()
    {
        // ResetPlacement waits until StoppedMoving reports true. ItemPickUp yields on this, so
        // pickups wait for the hero to come to rest.
        yield return new WaitUntil(StoppedMoving);
        ResetPlacement(this);
    }

    /// <summary>
    ///     At start of Player's turn
    /// </summary>
    public override void OnTurnStart()
    {
        // Clears Finished on every unit whose PlayerNumber differs from the hero's.
        var enemies = CellGrid.Instance.Units.FindAll(u => !u.PlayerNumber.Equals(PlayerNumber));
        for (var i = 0; i < enemies.Count; i++)
        {
            enemies[i].Finished = false;
        }

        // Tutorial always gets the tutorial selection. In Main or Quick, an open upgrade screen
        // wraps the current state in a menu state; otherwise, with the upgrade screen closed, the
        // hero is selected. In any other mode with the screen open, the state is left alone.
        if (CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Tutorial))
            CellGrid.Instance.CellGridState = new CellGridStateTutorialUnitSelected(CellGrid.Instance, this);
        else if (CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Main) && UpgradeController.Instance.Active)
            CellGrid.Instance.CellGridState = new CellGridStateMenu(CellGrid.Instance, CellGrid.Instance.CellGridState);
        else if (CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Quick) && UpgradeController.Instance.Active)
            CellGrid.Instance.CellGridState = new CellGridStateMenu(CellGrid.Instance, CellGrid.Instance.CellGridState);
        else if (!UpgradeController.Instance.Active)
            CellGrid.Instance.CellGridState = new CellGridStateUnitSelected(CellGrid.Instance, this, false);

        foreach (var a in _abilities)
            a.OnTurnStart();

        base.OnTurnStart();
    }

    /// <summary>
    /// Unlike the other turn hooks, base is not called; only the abilities are reset.
    /// </summary>
    public override void OnTurnRestart()
    {
        foreach (var a in _abilities)
            a.OnTurnRestart();
    }

    /// <summary>
    ///     Carrying trimmed path assessed by parent Unit. Sets additional criteria for path by state.
    /// </summary>
    /// <param name="cells">Given Cells</param>
    /// <returns>Selected Cells</returns>
    public override List<Cell> GetMoveDestination(List<Cell> cells)
    {
        var result = new List<Cell>();

        switch (State)
        {
            // && binds tighter than ||, so there are three checks (diagonal, same column, same
            // row), each with reach (Cell.MovementCost / 3) + jump.Upgrade. Example: MovementCost
            // 3 and Upgrade 1 give reach 2 along the eight lines from the hero.
            case States.Jump:
                result.AddRange(cells.FindAll(c =>
                    Mathf.Abs(Cell.OffsetCoord.x - c.OffsetCoord.x) == Mathf.Abs(Cell.OffsetCoord.y - c.OffsetCoord.y) &&
                    (Mathf.Abs(Cell.OffsetCoord.y - c.OffsetCoord.y) <= (Cell.MovementCost / 3) + FindAbility(jump).Upgrade) ||
                    Cell.OffsetCoord.x == c.OffsetCoord.x &&
                    (Mathf.Abs(Cell.OffsetCoord.y - c.OffsetCoord.y) <= (Cell.MovementCost / 3) + FindAbility(jump).Upgrade)
                    || Cell.OffsetCoord.y == c.OffsetCoord.y &&
                    (Mathf.Abs(Cell.OffsetCoord.x - c.OffsetCoord.x) <= (Cell.MovementCost / 3) + FindAbility(jump).Upgrade)));

                // The hero's own cell passes every line test, so it is removed here, together with
                // the cells GetNeighbours returns from the full grid.
                result.RemoveAll(c => Cell.GetNeighbours(CellGrid.Instance.Cells).Contains(c) || c.Equals(Cell));
                break;

            default:
                // Other states step only onto neighbours within the given cells.
                result.AddRange(Cell.GetNeighbours(cells));
                break;
        }

        return result;
    }

    public List<Cell> GetMovableDestination(List<Cell> cells)
    {
        // Taken cells are dropped unless they are the exit, so an occupied exit stays a target.
        // GetMoveDestination is evaluated twice here.
        return GetMoveDestination(cells).Except(GetMoveDestination(cells).FindAll(c => c.IsTaken && !c.IsExit)).ToList();
    }

    /// <summary>
    ///     Carries trimmed list to be choosing applicable cells and highlights.
    /// </summary>
    /// <param name="cells">Given Cells</param>
    /// <returns>Selected Cells</returns>
    public override List<Cell> FindAttackPath(List<Cell> cells)
    {
        switch (State)
        {
            case States.RangeAttack:
                return FindRangeAttackPath(cells);

            default:
                return base.FindAttackPath(cells);
        }
    }

    /// <summary>
    /// Reach is AttackRange + range.Upgrade along the same eight lines as a jump, excluding only
    /// the hero's own cell. Example: AttackRange 2 and Upgrade 1 reach 3 cells per line, which is
    /// up to 24 cells where the grid allows.
    /// </summary>
    public List<Cell> FindRangeAttackPath(List<Cell> cells)
    {
        return cells.FindAll(c =>
            (Mathf.Abs(Cell.OffsetCoord.x - c.OffsetCoord.x) == Mathf.Abs(Cell.OffsetCoord.y - c.OffsetCoord.y) &&
            Mathf.Abs(Cell.OffsetCoord.y - c.OffsetCoord.y) <= AttackRange + FindAbility(range).Upgrade ||
            Cell.OffsetCoord.x == c.OffsetCoord.x &&
            Mathf.Abs(Cell.OffsetCoord.y - c.OffsetCoord.y) <= AttackRange + FindAbility(range).Upgrade
            || Cell.OffsetCoord.y == c.OffsetCoord.y &&
            Mathf.Abs(Cell.OffsetCoord.x - c.OffsetCoord.x) <= AttackRange + FindAbility(range).Upgrade) && !c.Equals(Cell));
    }

    /// <summary>
    /// Returns if enemy is attackable
    /// </summary>
    /// <param name="other">Enemy being attacked</param>
    /// <param name="list">List of Cells in search</param>
    /// <returns></returns>
    public override bool IsUnitAttackable(Unit other, List<Cell> list)
    {
        // The cast throws InvalidCastException for a unit that is not an Enemy;
        // MarkAttackRangePath passes only units of another player.
        var enemy = (Enemy)other;
        return base.IsUnitAttackable(enemy, list);
    }

    public override List<Cell> RemoveObstaclesFrom(List<Cell> list, List<Cell> ignore)
    {
        // result starts as the caller's list. The default branch removes taken cells from that
        // list in place and returns it, while RangeAttack builds a new list.
        var result = list;

        switch (State)
        {
            case States.RangeAttack:
                // Blockers are list cells that IsCellMovableTo rejects, apart from the hero's own
                // cell and anything in ignore. The eight limits start at full reach, and each
                // blocker pulls the limit for its direction in to itself.
                var sprites = new List<Cell>();

                var upleft = new Vector2(-AttackRange - FindAbility(range).Upgrade, AttackRange + FindAbility(range).Upgrade) + Cell.OffsetCoord;
                var upright = new Vector2(AttackRange + FindAbility(range).Upgrade, AttackRange + FindAbility(range).Upgrade) + Cell.OffsetCoord;
                var downright = new Vector2(AttackRange + FindAbility(range).Upgrade, -AttackRange - FindAbility(range).Upgrade) + Cell.OffsetCoord;
                var downleft = new Vector2(-AttackRange - FindAbility(range).Upgrade, -AttackRange - FindAbility(range).Upgrade) + Cell.OffsetCoord;


                var up = Cell.OffsetCoord.y + AttackRange + FindAbility(range).Upgrade;
                var right = Cell.OffsetCoord.x + AttackRange + FindAbility(range).Upgrade;
                var down = Cell.OffsetCoord.y - AttackRange - FindAbility(range).Upgrade;
                var left = Cell.OffsetCoord.x - AttackRange - FindAbility(range).Upgrade;

                foreach (var c in list)
                {
                    if (!IsCellMovableTo(c) && !c.OffsetCoord.Equals(Cell.OffsetCoord))
                    {
                        sprites.Add(c);
                    }
                }
                foreach (var c in ignore)
                {
                    if(sprites.Contains(c))
                    {
                        sprites.Remove(c);
                    }
                }
                foreach (var c in sprites)
                {
                    // Diagonal limits are kept as corners. With the hero at (0,0) and reach 3,
                    // upright starts at (3,3), and a blocker at (2,2) replaces it because 3 > 2 on
                    // both axes. Both callers here pass FindRangeAttackPath cells, so the only
                    // cells in a quadrant are diagonal ones.
                    upright = 
                        upright.x > c.OffsetCoord.x && 
                        upright.y > c.OffsetCoord.y &&
                        c.OffsetCoord.x > Cell.OffsetCoord.x &&
                        c.OffsetCoord.y > Cell.OffsetCoord.y ? 
                        c.OffsetCoord : upright;

                    upleft =
                        upleft.x < c.OffsetCoord.x && 
                        upleft.y > c.OffsetCoord.y &&
                        c.OffsetCoord.x < Cell.OffsetCoord.x &&
                        c.OffsetCoord.y > Cell.OffsetCoord.y ?
                        c.OffsetCoord : upleft;

                    downright =
                        downright.x > c.OffsetCoord.x && 
                        downright.y < c.OffsetCoord.y &&
                        c.OffsetCoord.x > Cell.OffsetCoord.x &&
                        c.OffsetCoord.y < Cell.OffsetCoord.y ?
                        c.OffsetCoord : downright;

                    downleft =
                        downleft.x < c.OffsetCoord.x && 
                        downleft.y < c.OffsetCoord.y &&
                        c.OffsetCoord.x < Cell.OffsetCoord.x &&
                        c.OffsetCoord.y < Cell.OffsetCoord.y ?
                        c.OffsetCoord : downleft;

                    // Example: hero at (0,0), reach 3, blocker at (0,2): up starts at 3, and 3 > 2
                    // with the blocker above on the same column, so up becomes 2. A blocker at
                    // (0,3) then fails 2 > 3, so the nearest blocker wins in any order.
                    up = up > c.OffsetCoord.y && c.OffsetCoord.y > Cell.OffsetCoord.y && c.OffsetCoord.x.Equals(Cell.OffsetCoord.x) ? 
                        c.OffsetCoord.y : up;

                    down = down < c.OffsetCoord.y && c.OffsetCoord.y < Cell.OffsetCoord.y && c.OffsetCoord.x.Equals(Cell.OffsetCoord.x) ? 
                        c.OffsetCoord.y : down;

                    right = right > c.OffsetCoord.x && c.OffsetCoord.x>Cell.OffsetCoord.x && c.OffsetCoord.y.Equals(Cell.OffsetCoord.y) ? 
                        c.OffsetCoord.x : right;

                    left = left < c.OffsetCoord.x && c.OffsetCoord.x<Cell.OffsetCoord.x && c.OffsetCoord.y.Equals(Cell.OffsetCoord.y)  ? 
                        c.OffsetCoord.x : left;
                }

                // Only the cells up to and including the nearest blocker in each direction stay, so
                // the cells behind a blocker are dropped.
                result = list.FindAll(cell =>
                    (upright.x >= cell.OffsetCoord.x && upright.y >= cell.OffsetCoord.y && cell.OffsetCoord.x > Cell.OffsetCoord.x && cell.OffsetCoord.y > Cell.OffsetCoord.y ||
                    upleft.x <= cell.OffsetCoord.x && upleft.y >= cell.OffsetCoord.y && cell.OffsetCoord.x < Cell.OffsetCoord.x && cell.OffsetCoord.y > Cell.OffsetCoord.y ||
                    downright.x >= cell.OffsetCoord.x && downright.y <= cell.OffsetCoord.y && cell.OffsetCoord.x > Cell.OffsetCoord.x && cell.OffsetCoord.y < Cell.OffsetCoord.y ||
                    downleft.x <= cell.OffsetCoord.x && downleft.y <= cell.OffsetCoord.y && cell.OffsetCoord.x < Cell.OffsetCoord.x && cell.OffsetCoord.y < Cell.OffsetCoord.y ||
                    up >= cell.OffsetCoord.y && cell.OffsetCoord.y > Cell.OffsetCoord.y && cell.OffsetCoord.x.Equals(Cell.OffsetCoord.x) ||
                    down <= cell.OffsetCoord.y && cell.OffsetCoord.y < Cell.OffsetCoord.y && cell.OffsetCoord.x.Equals(Cell.OffsetCoord.x) ||
                    right >= cell.OffsetCoord.x && cell.OffsetCoord.x > Cell.OffsetCoord.x && cell.OffsetCoord.y.Equals(Cell.OffsetCoord.y) ||
                    left <= cell.OffsetCoord.x && cell.OffsetCoord.x < Cell.OffsetCoord.x && cell.OffsetCoord.y.Equals(Cell.OffsetCoord.y)));
                break;

            default:
                result.RemoveAll(cell => cell.IsTaken && !ignore.Contains(cell));
                break;
        }
        return result;
    }

    /// <summary>
    ///     Move Hero to destination Cell
    /// </summary>
    /// <param name="destinationCell"></param>
    /// <param name="jumpheight"></param>
    public override IEnumerator Move(Cell destinationCell, float jumpheight)
    {
        // The move finishes before the pickup, and the pickup before the exit check, so an item on
        // the exit cell is collected first.
        yield return StartCoroutine(base.Move(destinationCell, jumpheight));
        yield return StartCoroutine(ItemPickUp());

        if(Cell.Equals(CellGrid.Instance.Cells.Find(c => c.IsExit)))
        {
            if(CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Tutorial))            
                yield return StartCoroutine(CellGrid.Instance.GoToNextTutorial());                            
            else
                yield return StartCoroutine(CellGrid.Instance.EndLevel()); 
        }
    }

    /// <summary>
    ///     Taking Damage
    /// </summary>
    /// <param name="other">Attacking enemy</param>
    /// <param name="damage">Amount taken</param>
    public override IEnumerator Defend(Unit other, int damage)
    {
        // base.Defend is started without waiting on it, so the hop plays alongside the damage
        // handling. dontJump is static; while it is true, the hop is skipped and the flag stays
        // set.
        StartCoroutine(base.Defend(other, damage));
        if (!dontJump)
        {
            yield return StartCoroutine(Animator.RandomJump());
            dontJump = false;
        }
    }

    public static bool dontJump = false;

    /// <summary>
    ///     Function ascending range attack, attack only in straight lines
    /// </summary>
    /// <param name="other">Enemy cell being shot at</param>
    public IEnumerator Shoot(Cell other)
    {
        isAttacking = true;

        // Every unit's cell is in ignore, so units never stop the shot's path; only other blocked
        // cells do. The units left on that path are then filtered by the target's direction.
        var ignore = new List<Cell>();
        CellGrid.Instance.Units.ForEach(u => ignore.Add(u.Cell));

        var unitsInRangeAttackPath =
            CellGrid.Instance.Units.FindAll(
                u =>
                    RemoveObstaclesFrom(FindRangeAttackPath(CellGrid.Instance.Cells), ignore)
                        .Contains(u.Cell));


        // Each branch keeps units strictly past the hero and no farther than the target. Example:
        // hero at (0,0), target at (3,3), units at (1,1), (3,3) and (4,4): the first two are hit.
        // A target on the hero's cell matches no branch. A target off the lines uses its
        // quadrant's branch, so (2,1) hits only (1,1).
        var unitsInLineOfAttack = new List<Unit>();
        ///////////////////////////Top
        if (other.OffsetCoord.x == Cell.OffsetCoord.x &&
            other.OffsetCoord.y > Cell.OffsetCoord.y)
        {
            unitsInLineOfAttack.AddRange(unitsInRangeAttackPath.FindAll(u =>
                u.Cell.OffsetCoord.x == Cell.OffsetCoord.x &&
                (u.Cell.OffsetCoord.y > Cell.OffsetCoord.y &&
                u.Cell.OffsetCoord.y <=
                other.OffsetCoord.y)));
        }
        ////////////////////////Right
        else if (other.OffsetCoord.x > Cell.OffsetCoord.x &&
                 other.OffsetCoord.y == Cell.OffsetCoord.y)
        {
            unitsInLineOfAttack.AddRange(unitsInRangeAttackPath.FindAll(u =>
                u.Cell.OffsetCoord.x > Cell.OffsetCoord.x &&
                (u.Cell.OffsetCoord.y == Cell.OffsetCoord.y &&
                u.Cell.OffsetCoord.x <=
                other.OffsetCoord.x)));
        ////////////////////////////Down                    
        }
        else if (other.OffsetCoord.x == Cell.OffsetCoord.x &&
                 other.OffsetCoord.y < Cell.OffsetCoord.y)
        {
            unitsInLineOfAttack.AddRange(unitsInRangeAttackPath.FindAll(u =>
                u.Cell.OffsetCoord.x == Cell.OffsetCoord.x &&
                (u.Cell.OffsetCoord.y < Cell.OffsetCoord.y &&
                u.Cell.OffsetCoord.y >=
                other.OffsetCoord.y)));
        ///////////////////////////Left
        }
        else if (other.OffsetCoord.x < Cell.OffsetCoord.x &&
                 other.OffsetCoord.y == Cell.OffsetCoord.y)
        {
            unitsInLineOfAttack.AddRange(unitsInRangeAttackPath.FindAll(u =>
                u.Cell.OffsetCoord.x < Cell.OffsetCoord.x &&
                (u.Cell.OffsetCoord.y == Cell.OffsetCoord.y &&
                u.Cell.OffsetCoord.x >=
                other.OffsetCoord.x)));
        }
        ////////////////////////////Upright
        else if (other.OffsetCoord.x > Cell.OffsetCoord.x &&
                 other.OffsetCoord.y > Cell.OffsetCoord.y)
        {
            unitsInLineOfAttack.AddRange(unitsInRangeAttackPath.FindAll(u =>
                u.Cell.OffsetCoord.x > Cell.OffsetCoord.x &&
                u.Cell.OffsetCoord.y > Cell.OffsetCoord.y &&
                u.Cell.OffsetCoord.x <= other.OffsetCoord.x &&
                u.Cell.OffsetCoord.y <=
                other.OffsetCoord.y));
        }
        //////////////////////////////Downright
        else if (other.OffsetCoord.x > Cell.OffsetCoord.x &&
                 other.OffsetCoord.y < Cell.OffsetCoord.y)
        {
            unitsInLineOfAttack.AddRange(unitsInRangeAttackPath.FindAll(u =>
            u.Cell.OffsetCoord.x > Cell.OffsetCoord.x &&
            u.Cell.OffsetCoord.y < Cell.OffsetCoord.y &&
            u.Cell.OffsetCoord.x <= other.OffsetCoord.x &&
            u.Cell.OffsetCoord.y >=
            other.OffsetCoord.y));
        ////////////////////////////Downleft
        }
        else if (other.OffsetCoord.x < Cell.OffsetCoord.x &&
                 other.OffsetCoord.y < Cell.OffsetCoord.y)
        {
            unitsInLineOfAttack.AddRange(unitsInRangeAttackPath.FindAll(u =>
                u.Cell.OffsetCoord.x < Cell.OffsetCoord.x &&
                u.Cell.OffsetCoord.y < Cell.OffsetCoord.y &&
                u.Cell.OffsetCoord.x >= other.OffsetCoord.x &&
                u.Cell.OffsetCoord.y >=
                other.OffsetCoord.y));
        //////////////////////////////Upleft
        }
        else if (other.OffsetCoord.x < Cell.OffsetCoord.x &&
                 other.OffsetCoord.y > Cell.OffsetCoord.y)
        {
            unitsInLineOfAttack.AddRange(unitsInRangeAttackPath.FindAll(u =>
                u.Cell.OffsetCoord.x < Cell.OffsetCoord.x &&
                u.Cell.OffsetCoord.y > Cell.OffsetCoord.y &&
                u.Cell.OffsetCoord.x >= other.OffsetCoord.x &&
                u.Cell.OffsetCoord.y <=
                other.OffsetCoord.y));
        }
        // The hero faces the target before the animation, sound and damage start. The hero's cell
        // is never on the range path, so the Enemy casts for the achievement see only other units.
        yield return StartCoroutine(Animator.MoveDirection.Rotate(other));

        Animator.CallAttackAnimation(other.transform, true);

        StartCoroutine(AudioManager.PlaySound(Audio, AudioManager.Instance.RangeAttack, 0f));

        AchievementManager.Instance.OnAttackAchievement(unitsInLineOfAttack.ConvertAll(u => (Enemy) u), State);

        StartCoroutine(ItemPickUp());

        // The pickup and every Defend run in parallel; the coroutine waits only at the end, until
        // the grid reports nothing moving.
        foreach (var unit in unitsInLineOfAttack)
        {
            StartCoroutine(unit.Defend(this, AttackFactor));
        }
        yield return new WaitUntil(CellGrid.Instance.NothingMoving);
    }

    public void CallAutoAttack()
    {
        // Occupancy moves from the previous cell to the current one before neighbours are
        // gathered.
        CellPre.IsTaken = false;
        Cell.IsTaken = true;

        var neighbours = new List<Enemy>();
        var units = new List<Unit>();

        var neighbourCells = Cell.GetNeighbours(CellGrid.Instance.Cells);
        CellGrid.Instance.Units.ForEach(u => units.Add(u));
        // Every other unit is cast to Enemy, so a unit of any other type makes the cast throw.
        foreach (var unit in units)
        {
            if (!unit.Equals(this))
            {
                var enemy = (Enemy)unit;

                if (neighbourCells.Contains(enemy.Cell))
                {
                    neighbours.Add(enemy);
                }
            }
        }

        // With Jump's Applied[2] set and the hero in Jump state, AdditionTurn flips on each
        // landing (false, true, false, ...); in every other case it is forced to false.
        AdditionTurn = State.Equals(States.Jump) && jump.Applied[2]? !AdditionTurn : AdditionTurn = false;
        SetModelState("Move");

        AchievementManager.Instance.OnAttackAchievement(neighbours, State);
        // Nothing is attacked on the exit cell. Otherwise the turn ends by a delayed Invoke: 0.6 s
        // after a jump and 0.2 s after other moves. Invoke finds the method by its name string, so
        // renaming CellGridEndTurn breaks this call without a compile error.
        if (neighbours.Count > 0 && !Cell.IsExit)
        {
            StartCoroutine(AutoAttack(neighbours)); // All near enemies are going to be attacked
        }
        else
        {
            var time = State.Equals(States.Jump) ? 0.6f : 0.2f;
            Invoke("CellGridEndTurn", time); //idle attack            
        }
    }

    public void CellGridEndTurn()
    {
        // EndTurn runs up to its first yield before the model and State are reset to Move.
        Finished = true;
        StartCoroutine(CellGrid.Instance.EndTurn());
        SetModelState("Move");
        State = States.Move;
    }

    /// <summary>
    ///     Automatic attack for enemies finishing their turn directly in range of hero
    /// </summary>
    /// <param name="neighbours">actors found in simmilar positions calling attack</param>
    /// <returns>Animation routine</returns>
    public IEnumerator AutoAttack(List<Enemy> neighbours)
    {
        // Enemies are hit one at a time, each DealDamage finishing before the next. Each target is
        // looked up again in Units by offset coordinate.
        if (neighbours.Count != 0)
        {
            yield return new WaitUntil(Animator.NotMoving);
            isAttacking = true;
            for (var i = 0; i < neighbours.Count; i++)
            {
                yield return
                    StartCoroutine(
                        DealDamage(
                            CellGrid.Instance.Units.Find(
                                u => neighbours[i].Cell.OffsetCoord == u.Cell.OffsetCoord)));
            }            
            // A hit on three or more enemies refills each ability whose Applied[1] is set; with
            // Max 3, an Amount of 1 becomes 3.
            if (neighbours.Count >= 3)
            {
                heal.Amount = heal.Applied[1] ? heal.Max : heal.Amount;
                jump.Amount = jump.Applied[1] ? jump.Max : jump.Amount;
                range.Amount = range.Applied[1] ? range.Max : range.Amount;
            }
        }
        // levelCleared is read before it is recomputed below, so this test uses the value from an
        // earlier action; the new value is seen by Update and later checks.
        if (!levelCleared) // if any enemy was killed in a multi strike, the level ends there
        {
            CellGridEndTurn();
        }
        // Cleared means the hero is the only unit left in Units.
        levelCleared = CellGrid.Instance.Units.Count.Equals(1) &&
            CellGrid.Instance.Units.ElementAt(0).Equals(this);
        
    }

    /// <summary>
    ///     Called by UI button for initiating action
    /// </summary>
    /// <param name="other">endpoint</param>
    public void CallRangeAttack(Unit other)
    {
        // Void wrapper so a button callback can start the RangeAttack coroutine.
        StartCoroutine(RangeAttack(other));
    }

    /// <summary>
    ///     Coroutine play and acts of all processes in extended attack
    /// </summary>
    /// <param name="other">endpoint</param>
    /// <returns>Animation routine</returns>
    public IEnumerator RangeAttack(Unit other)
    {
        // HeroSmoke is a static flag set before the shot. The turn ends only after Shoot has
        // waited for all movement to stop.
        HeroAnimator.HeroSmoke = true;
        yield return StartCoroutine(Shoot(other.Cell));
        // Flips AdditionTurn when the hero is in RangeAttack and range.Applied[2] is set;
        // otherwise it is forced to false.
        AdditionTurn = State.Equals(States.RangeAttack) && range.Applied[2] ? !AdditionTurn : AdditionTurn = false;
        levelCleared = CellGrid.Instance.Units.Count.Equals(1) &&
            CellGrid.Instance.Units.ElementAt(0).Equals(this);

        CellGridEndTurn();
    }

    protected override void OnDestroyed()
    {
        // Frees the hero's cell; the base behaviour is not called.
        Cell.IsTaken = false;
    }

    public IEnumerator ItemPickUp()
    {
        // Yielding the IEnumerator runs StartResetPlacement as a nested coroutine, so the hero has
        // stopped and been placed before its cell is checked.
        yield return StartResetPlacement();

        if (CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Tutorial))
        {
            // In the tutorial, each pickup check advances TutorialManager.Step, and the grid state
            // is re-entered except after a heal or a shot.
            TutorialManager.Instance.Step++;
            if (!State.Equals(States.Heal) && !State.Equals(States.RangeAttack))
            {
                CellGrid.Instance.CellGridState.OnStateEnter();
            }                
        }
        // ItemMaxed is true when no item lies on the hero's cell or when the item's ability is
        // full; in those cases nothing is taken and the item stays.
        if (!ItemMaxed())
        {
            var item =
                CellGrid.Instance.Items.Find(i => i.Cell.Equals(Cell));
            Destroy(item.gameObject);
            CellGrid.Instance.Items.Remove(item);

            // Example: Amount 2, Pickup 1, Max 3 gives 3; with Pickup 2, the sum 4 is clamped to
            // 3.
            FindAbility(item.ItemType).Amount = Mathf.Clamp(FindAbility(item.ItemType).Amount + FindAbility(item.ItemType).Pickup, 
                0, FindAbility(item.ItemType).Max);

            StartCoroutine(FindAbility(item.ItemType).Pulse(FindAbility(item.ItemType).Button.transform, ButtonScaler, 
                2f, FindAbility(item.ItemType).Button.transform.localScale));

            item.postPos = item.transform.position;

            yield return StartCoroutine(AudioManager.PlaySound(Audio, AudioManager.Instance.ItemPickUp, 0f));
            // The cell is marked empty only after the pickup sound has finished.
            Cell.Item = "None";
        }
        // The buttons are redrawn whether or not anything was picked up.
        UpdateAbility();
    }

    public bool ItemMaxed()
    {
        Ability ability = null;

        try
        {
            // Find returns null when no item lies on the cell, and the dereference then throws;
            // the catch turns that into true, so callers take nothing.
            ability = CellGrid.Instance.Items.Find(i => i.Cell.Equals(Cell)).ItemType;
            return ability != null && !(ability.Amount < ability.Max);
        }
        catch (Exception)
        {
            return true;
        }
    }

    public IEnumerator ExitEnter()
    {
        // Runs the same exit handling as the end of Move, without a move.
        if (Cell.Equals(CellGrid.Instance.Cells.Find(c => c.IsExit)))
        {
            if (CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Tutorial))            
                yield return StartCoroutine(CellGrid.Instance.GoToNextTutorial());            
            else
                yield return StartCoroutine(CellGrid.Instance.EndLevel());            
        }
    }

    /// <summary>
    ///     Marks all cells in Attack range red
    /// </summary>
    public void MarkAttackRangePath()
    {
        var attackable = new List<Unit>();
        var attackableCells = new List<Cell>();
        var cellsInst = new List<Cell>();
        // FindAttackPath follows State, so this shows the ranged pattern only in RangeAttack and
        // the base pattern otherwise.
        var forRange = FindAttackPath(CellGrid.Instance.Cells);

        var limits = new List<Cell>();
        foreach (var unit in CellGrid.Instance.Units)
        {
            if (forRange.Contains(unit.Cell))
            {
                limits.Add(unit.Cell);
            }
        }

        foreach (var unit in CellGrid.Instance.Units)
        {
            if (unit.PlayerNumber.Equals(PlayerNumber))
                continue;

            if (IsUnitAttackable(unit, forRange))            
                attackable.Add(unit);
        }

        attackable.ForEach(u => attackableCells.Add(u.Cell));
        // Attackable enemies and the exit are passed to RemoveObstaclesFrom as ignore, so they
        // neither block the path nor get dropped; with no exit, Find adds null.
        attackableCells.Add(CellGrid.Instance.Cells.Find(c => c.IsExit));

        if (CellGrid.Instance.Explosives != null)
        {
            cellsInst.Add(CellGrid.Instance.Explosives.Cell);
        }

        // Outside RangeAttack, RemoveObstaclesFrom prunes forRange in place and returns it.
        // cellsInst and forRange are then the same list, and the RemoveAll below shrinks both.
        cellsInst = RemoveObstaclesFrom(forRange, attackableCells);

        if (CellGrid.Instance.Explosives != null)
        {
            // Taken cells stay only if they hold an attackable enemy, the exit or the explosives.
            cellsInst.RemoveAll(c => 
            c.IsTaken && !attackableCells.Contains(c) && !c.OffsetCoord.Equals(CellGrid.Instance.Explosives.Cell.OffsetCoord));
        }
        else
        {
            cellsInst.RemoveAll(c => c.IsTaken && !attackableCells.Contains(c));
        }

        var outOfRange = CellGrid.Instance.Cells.Except(forRange); // all out of range left for unmarking

        foreach (var cell in outOfRange)
        {
            cell.UnMark();
        }

        // Every path cell is first marked as attack path; the unobstructed ones are then re-marked
        // as attackable, overriding the first mark.
        foreach (var cell in forRange)
        {
            cell.MarkAsAttackPath();
        }


        foreach (var cell in cellsInst)
        {
            cell.MarkAsAttackablePath();
        }

        foreach (var cell in CellGrid.Instance.Cells.Except(forRange))
        {
            cell.UnMark(); //Remove obstacle markings
        }
    }

    /// <summary>
    ///     Marks all cells in in reach blue
    /// </summary>
    public void MarkMovementPath()
    {
        // Movable cells are marked reachable, and taken cells in the same pattern are marked not
        // reachable; cells outside the pattern are not touched.
        var total = GetMoveDestination(CellGrid.Instance.Cells);
        var result = GetMovableDestination(CellGrid.Instance.Cells);

        foreach (var cell in result)
        {
            cell.MarkAsReachable();
        }

        foreach (var cell in total.Except(result))
        {
            cell.MarkAsNotReachable();
        }
    }

    /// <summary>
    ///     Find Hero Ability tracker
    /// </summary>
    /// <param name="name">Name of ability</param>
    /// <returns>Ability being tracked</returns>
    public Ability FindAbility(Ability name)
    {
        // Matches by reference, so it returns the same Ability it was given when that ability
        // belongs to this hero, and null otherwise.
        return _abilities.Find(a => a.Equals(name));
    }

    /// <summary>
    ///     Find Hero Ability tracker
    /// </summary>
    /// <param name="name">Name of ability</param>
    /// <returns>Ability being tracked</returns>
    public Ability FindAbility2(string name)
    {
        // Exact, case-sensitive name match; Initialize uses the names Jump, Range and Heal.
        return _abilities.Find(a => a.Name.Equals(name));
    }

    /// <summary>
    ///     Update Ability button
    /// </summary>
    public void UpdateAbility()
    {
        // Example label: Amount 2 of Max 3 shows " 2/3"; an active ability shows " Cancel"
        // instead.
        foreach (var Ability in _abilities)
        {
            //Card information
            Ability.Button.GetComponentInChildren<Text>().text =
                Ability.Active ? " Cancel" : (" " + Ability.Amount + "/" + Ability.Max);

            if (freeItemOverlay)
            {
                Image image = Ability.Button.GetComponent<Image>();
                image.enabled = false;
                Button button = Ability.Button.GetComponent<Button>();
                button.enabled = false;
            }

            // The button needs children named Cross and Icon, and in Main mode also Restock;
            // Transform.Find returns null for a missing child, and .gameObject then throws.
            if (Ability.Active)
            {
                GameObject cross = Ability.Button.transform.Find("Cross").gameObject;
                cross.SetActive(true);
                GameObject icon = Ability.Button.transform.Find("Icon").gameObject;
                icon.SetActive(false);
                if (CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Main))
                {
                    GameObject restock = Ability.Button.transform.Find("Restock").gameObject;
                    restock.SetActive(false);
                }
            }
            if (!Ability.Active)
            {
                GameObject cross = Ability.Button.transform.Find("Cross").gameObject;
                cross.SetActive(false);
                GameObject icon = Ability.Button.transform.Find("Icon").gameObject;
                icon.SetActive(true);
                if (CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Main))
                {
                    GameObject restock = Ability.Button.transform.Find("Restock").gameObject;
                    restock.SetActive(false);
                }
            }

            // ColorBlock is a struct, so the copy is edited and written back at the end. Listeners
            // are cleared first so repeated calls do not stack AbilityFunction handlers.
            var colourBlock = Ability.Button.colors;
            Ability.Button.onClick.RemoveAllListeners();
            // A usable ability gets bright colours and the handler; Heal at full HitPoints is
            // skipped so it cannot be pressed.
            if (Ability.Amount > 0)
            {
                if (!Ability.Name.Equals("Heal") || !HitPoints.Equals(TotalHitPoints))
                {
                    colourBlock.normalColor = new Color(.1f, .1f, .1f);
                    colourBlock.highlightedColor = new Color(.96f, .96f, .96f);
                    colourBlock.disabledColor = new Color(.1f, .1f, .1f);
                    Ability.Button.onClick.AddListener(Ability.AbilityFunction);
                }
            }
            // An empty ability is dimmed to half alpha with no handler, except in Main mode. There
            // it stays bright, shows Restock and keeps AbilityFunction, so a press can spend a
            // restock.
            if (Ability.Amount == 0)
            {
                colourBlock.normalColor = new Color(.1f, .1f, .1f, .5f);
                colourBlock.highlightedColor = new Color(.1f, .1f, .1f, .5f);
                colourBlock.disabledColor = new Color(.1f, .1f, .1f, .5f);
                if (CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Main))
                {
                    Ability.Button.onClick.AddListener(Ability.AbilityFunction);
                    colourBlock.normalColor = new Color(.1f, .1f, .1f);
                    colourBlock.highlightedColor = new Color(.96f, .96f, .96f);
                    colourBlock.disabledColor = new Color(.1f, .1f, .1f);
                    GameObject restock = Ability.Button.transform.Find("Restock").gameObject;
                    restock.SetActive(true);
                    GameObject icon = Ability.Button.transform.Find("Icon").gameObject;
                    icon.SetActive(false);
                    GameObject cross = Ability.Button.transform.Find("Cross").gameObject;
                    cross.SetActive(false);
                }
            }

            // Applied last, so a full-health Heal is dimmed even when it is an empty Main-mode
            // restock button, which still keeps its handler.
            if (Ability.Name.Equals("Heal") && HitPoints.Equals(TotalHitPoints))
            {
                colourBlock.normalColor = new Color(.1f, .1f, .1f, .5f);
                colourBlock.highlightedColor = new Color(.1f, .1f, .1f, .5f);
                colourBlock.disabledColor = new Color(.1f, .1f, .1f, .5f);
            }

            Ability.Button.colors = colourBlock;
        }
    }

    /// <summary>
    ///     Starts the healing routine
    /// </summary>
    public void CallHeal()
    {
        // Void wrapper that starts the Heal coroutine; AbilityFunction calls it.
        StartCoroutine(Heal());
    }

    /// <summary>
    ///     Ability to heal damage
    /// </summary>
    public IEnumerator Heal()
    {
        // State Heal makes AbilityFunction ignore presses until CellGridEndTurn resets State. The
        // button stays non-interactable until the hop is done.
        State = States.Heal;
        heal.Button.interactable = false;

        StartCoroutine(ItemPickUp());

        // State was just set to Heal, so this flips AdditionTurn exactly when heal.Applied[2] is
        // set and clears it otherwise.
        AdditionTurn = State.Equals(States.Heal) && heal.Applied[2] ? !AdditionTurn : AdditionTurn = false;

        // Example: HitPoints 2, Upgrade 1, TotalHitPoints 3 gives 3; with Upgrade 2, the 4 is
        // clamped to 3.
        HitPoints += heal.Upgrade;

        HitPoints = Mathf.Clamp(HitPoints, 0, TotalHitPoints);
        CellGrid.Instance.Lives.UpdateHealth();

        yield return StartCoroutine(AudioManager.PlaySound(Audio,AudioManager.Instance.Heal, 0f));
        yield return new WaitForSeconds(.3f);

        // Device models matching this check get a second 0.3 s pause, 0.6 s in total, before the
        // hop.
        if ((SystemInfo.deviceModel.Contains("iPad"))) {
            yield return new WaitForSeconds(.3f);
        }
        yield return StartCoroutine(Animator.RandomJump());
        heal.Button.interactable = true;

        CellGridEndTurn();
    }

    public void Clicked()
    {
        // Tutorial mode gets the tutorial selection state; every other mode gets the normal unit
        // selection.
        if (CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Tutorial))
            CellGrid.Instance.CellGridState = new CellGridStateTutorialUnitSelected(CellGrid.Instance, this);
        else
            CellGrid.Instance.CellGridState = new CellGridStateUnitSelected(CellGrid.Instance, this, true);
    }

    public void OpenUpgradeScreen()
    {
        // Transform.Find also finds inactive children, so the Upgrades panel can be hidden under
        // Canvas; GameObject.Find, however, needs Canvas itself to be active.
        GameObject.Find("Canvas").transform.Find("Upgrades").gameObject.SetActive(true);
    }

    public void PulseButton(Ability ability)
    {
        // Uses the button's current scale as the rest scale and speed 2, so the pulse lasts about
        // half a second.
        StartCoroutine(ability.Pulse(ability.Button.transform, ButtonScaler, 2f, ability.Button.transform.localScale));
    }

    public IEnumerator JumpToUpgrade()
    {
        // UpgradeController.Initialize waits until StoppedMoving reports true.
        yield return new WaitUntil(StoppedMoving);
        UpgradeController.Instance.Initialize();
    }

    public void CallJumpToUpgrade()
    {
        // Void wrapper so non-coroutine callers can start JumpToUpgrade.
        StartCoroutine(JumpToUpgrade());
    }
}
