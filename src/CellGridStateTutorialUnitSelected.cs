/*
 * Drives a scripted tutorial while a unit is selected. Each input handler switches on
 * TutorialManager.Instance.Step and acts only when the input lands on the cell held in
 * TutorialManager.Instance.NextCell. OnStateEnter sets up the current step: it clears NextCell,
 * refreshes the hero's abilities, and asks TutorialManager to show two instruction lines along
 * with the next target cell or ability button. Cell clicks mostly move the hero with a small
 * random jump height or a big one, while unit clicks reveal enemy ranges or fire the shooting
 * ability. Static flags on MySquare, MyHero, InstructionManager, highlightTile, ExplosiveBarrel
 * and MoveArrow are switched per step, and some of them are set in one step and cleared in a later
 * one.
 */
using System.Collections.Generic;
using UnityEngine;

public class CellGridStateTutorialUnitSelected : CellGridState
{
    List<Unit> _step2Enemies = new List<Unit>();
    Dictionary<Cell, Dictionary<Cell, int>> _graph;
    /// <summary>
    /// These fields hold the verb placed in front of the second instruction line, so the text
    /// matches the input device.
    /// </summary>
    string _selectControl;
    string _selectControlCapital;

    public CellGridStateTutorialUnitSelected(CellGrid cellGrid, Unit unit) : base(cellGrid)
    {
        _graph = unit.GetGraphEdges(cellGrid.Cells);
        // Touch platforms get "tap"/"Tap" and every other platform gets "click"/"Click". The
        // choice is made once per state instance, so a platform change only shows once a new state
        // is constructed.
        _selectControl = PlatformCheck.Instance.CurrentPlatform.Equals(PlatformCheck.Platform.Touch) ? "tap" : "click";
        _selectControlCapital = PlatformCheck.Instance.CurrentPlatform.Equals(PlatformCheck.Platform.Touch) ? "Tap" : "Click";
    }

    /// <summary>
    /// Handles unit clicks for steps 2, 5 and 11, and every other step ignores them. While
    /// TutorialManager.Instance.Wait is set, clicks are dropped entirely.
    /// </summary>
    public override void OnUnitClicked(Unit unit)
    {
        if (TutorialManager.Instance.Wait)
            return;

        // The cases below run only on an exact Step match; the default case leaves clicks without
        // effect.
        switch (TutorialManager.Instance.Step)
        {
            case 2:
                // Step 2 runs in two phases within the same step. Clicking the unit on (3,3) shows
                // its attack pattern and retargets the tutorial to (3,1). Clicking the unit on
                // (3,1) then changes the highlight flags and retargets to (3,2), which
                // OnCellClicked accepts as a move for step 2.
                if (unit.Cell.OffsetCoord.Equals(TutorialManager.Instance.NextCell.OffsetCoord))
                {
                    if (unit.Cell.OffsetCoord.Equals(new Vector2(3, 3)))
                    {
                        // The cast requires the unit on (3,3) to be an Enemy; for any other Unit
                        // type it throws InvalidCastException.
                        TutorialManager.DisplayEnemyRange((Enemy)unit);
                        TutorialManager.Instance.StopPulse();
                        // The long runs of spaces inside these instruction strings are part of the
                        // text passed to TutorialManager, so keep them unchanged when editing the
                        // wording.
                        TutorialManager.Instance.CallSetNextCell(
                    "In Infinite West, each enemy type                                   has a unique attack pattern",
                       _selectControlCapital + " your tile to deselect                                     the enemy",
                        TutorialManager.GetCell(3, 1));
                    }
                }
                // NextCell is read again here rather than cached, so this check sees whatever
                // value the block above left in it. The Vector2 test is what keeps the (3,3) phase
                // and the (3,1) phase apart.
                if (unit.Cell.OffsetCoord.Equals(TutorialManager.Instance.NextCell.OffsetCoord))
                {
                    if (unit.Cell.OffsetCoord.Equals(new Vector2(3, 1)))
                    {
                        // These statics outlive this click: highlightTile.enableHighlight is
                        // turned off again only when step 3 is entered, and MySquare.dontHighlight
                        // is reset there as well.
                        highlightTile.enableHighlight = true;
                        MySquare.dontHighlight = true;
                        InstructionManager.step2c = true;
                        TutorialManager.Instance.StopPulse();
                        // Every cell mark is cleared before the next target is set, so the enemy
                        // range drawn in the first phase does not linger.
                        CellGrid.Instance.Cells.ForEach(c => c.UnMark());
                        TutorialManager.Instance.CallSetNextCell(
                            "Attack enemies by moving to the tiles above, below or next to them",
                        "Swipe up to move forward and                                        attack the enemy",
                            TutorialManager.GetCell(3, 2));
                    }
                }
                break;

            case 5:
                // Step 5 requires a click on the unit at (0,1) while it is the target; clicking
                // the bare cell does nothing in OnCellClicked.
                if (unit.Cell.OffsetCoord.Equals(TutorialManager.Instance.NextCell.OffsetCoord))
                {
                    if (unit.Cell.OffsetCoord.Equals(new Vector2(0, 1)))
                    {
                        TutorialManager.DisplayEnemyRange((Enemy)unit);
                        TutorialManager.Instance.StopPulse();
                        // The next target here is the hero's jump ability button, not a cell.
                        TutorialManager.Instance.CallSetNextButton("Items can be used to activate                                        special abilities",
                                                           _selectControlCapital + " the dash button to activate                                            the dashing ability",
                                             CellGrid.Instance.Hero.jump);
                        // Unlike step 2, step 5 advances TutorialManager.Instance.Step directly in
                        // this method after pointing at the button.
                        TutorialManager.Instance.Step++;
                    }
                }
                break;
            case 11:
                // Step 11 fires only when the hero is already in RangeAttack state and the clicked
                // unit is on the target cell. A click made before the shoot button is used is
                // ignored.
                if (CellGrid.Instance.Hero.State.Equals(MyHero.States.RangeAttack) && unit.Cell.OffsetCoord.Equals(TutorialManager.Instance.NextCell.OffsetCoord))
                {
                    // One range item is spent before CallRangeAttack. For example, an Amount of 1
                    // becomes 0 and then the attack runs.
                    CellGrid.Instance.Hero.range.Amount--;
                    CellGrid.Instance.Hero.CallRangeAttack(unit);
                    TutorialManager.Instance.StopPulse();
                    // The attack-range path drawn by OnStateEnter for step 11 is cleared once the
                    // shot is made.
                    CellGrid.Instance.Cells.ForEach(c => c.UnMark());
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Handles cell clicks. The guard returns when Wait is set, or when NextCell is null or a
    /// destroyed Unity object, so a step that never set a target ignores every cell click. Each
    /// active step then acts only if the clicked cell's OffsetCoord equals the target's.
    /// </summary>
    public override void OnCellClicked(Cell cell)
    {
        if (TutorialManager.Instance.Wait || !TutorialManager.Instance.NextCell)
            return;

        switch (TutorialManager.Instance.Step)
        {
            case 1:
                if (cell.OffsetCoord.Equals(TutorialManager.Instance.NextCell.OffsetCoord))
                {
                    // Ordinary one-tile moves use a random height between the animator's
                    // small-jump bounds, so repeated hops differ. The dash in step 6 and the exit
                    // moves to (3,6) in steps 3, 7, 12 and 17 use BigJumpHeight instead.
                    CellGrid.Instance.Hero.CallMove(cell, Random.Range(CellGrid.Instance.Hero.Animator.SmallJumpHeightMin, CellGrid.Instance.Hero.Animator.SmallJumpHeightMax));
                    TutorialManager.Instance.StopPulse();
                }
                break;
            case 2:
                if (cell.OffsetCoord.Equals(TutorialManager.Instance.NextCell.OffsetCoord))
                {
                    // Step 2 accepts a cell click only after OnUnitClicked has retargeted NextCell
                    // to (3,2). Before that, clicking the (3,3) or (3,1) cell falls through here
                    // without moving.
                    if (TutorialManager.Instance.NextCell.OffsetCoord.Equals(new Vector2(3, 2)))
                    {
                        CellGrid.Instance.Hero.CallMove(cell, Random.Range(CellGrid.Instance.Hero.Animator.SmallJumpHeightMin, CellGrid.Instance.Hero.Animator.SmallJumpHeightMax));
                        TutorialManager.Instance.StopPulse();
                    }
                }
                break;
            case 3:
                if (cell.OffsetCoord.Equals(TutorialManager.Instance.NextCell.OffsetCoord))
                {
                    // This is the exit to (3,6), so it uses the big jump rather than a random
                    // small hop.
                    CellGrid.Instance.Hero.CallMove(cell, CellGrid.Instance.Hero.Animator.BigJumpHeight);
                    TutorialManager.Instance.StopPulse();
                }
                break;
            case 4:
                if (cell.OffsetCoord.Equals(TutorialManager.Instance.NextCell.OffsetCoord))
                {
                    CellGrid.Instance.Hero.CallMove(cell, Random.Range(CellGrid.Instance.Hero.Animator.SmallJumpHeightMin, CellGrid.Instance.Hero.Animator.SmallJumpHeightMax));
                    TutorialManager.Instance.StopPulse();
                }
                break;
            // Step 5 expects a click on the enemy unit, which OnUnitClicked handles, so plain cell
            // clicks do nothing. Steps 9 and 11 have no case here and fall through to default.
            case 5:
                break;
            case 6:
                // The button pulse is switched off on any click in step 6, even one that misses
                // the target or comes before the hero is in Jump state.
                MyHero.pulsateButton = false;
                if (cell.OffsetCoord.Equals(TutorialManager.Instance.NextCell.OffsetCoord) && CellGrid.Instance.Hero.State.Equals(MyHero.States.Jump))
                {
                    // The dash spends one jump item, and only when the click hits the target and
                    // the hero's State is Jump.
                    CellGrid.Instance.Hero.jump.Amount--;
                    CellGrid.Instance.Hero.CallMove(cell, CellGrid.Instance.Hero.Animator.BigJumpHeight);
                    TutorialManager.Instance.StopPulse();
                }
                break;
            case 7:
                if (cell.OffsetCoord.Equals(TutorialManager.Instance.NextCell.OffsetCoord))
                {
                    CellGrid.Instance.Hero.CallMove(cell, CellGrid.Instance.Hero.Animator.BigJumpHeight);
                    TutorialManager.Instance.StopPulse();
                }
                break;
            case 8:
                if (cell.OffsetCoord.Equals(TutorialManager.Instance.NextCell.OffsetCoord))
                {
                    CellGrid.Instance.Hero.CallMove(cell, Random.Range(CellGrid.Instance.Hero.Animator.SmallJumpHeightMin, CellGrid.Instance.Hero.Animator.SmallJumpHeightMax));
                    TutorialManager.Instance.StopPulse();
                }
                break;
            case 10:
                if (cell.OffsetCoord.Equals(TutorialManager.Instance.NextCell.OffsetCoord))
                {
                    CellGrid.Instance.Hero.CallMove(cell, Random.Range(CellGrid.Instance.Hero.Animator.SmallJumpHeightMin, CellGrid.Instance.Hero.Animator.SmallJumpHeightMax));
                    TutorialManager.Instance.StopPulse();
                }
                break;
            case 12:
                if (cell.OffsetCoord.Equals(TutorialManager.Instance.NextCell.OffsetCoord))
                {
                    // Step 12 is another exit move to (3,6), using the big jump.
                    CellGrid.Instance.Hero.CallMove(cell, CellGrid.Instance.Hero.Animator.BigJumpHeight);
                    TutorialManager.Instance.StopPulse();
                }
                break;
            case 13:
                if (cell.OffsetCoord.Equals(TutorialManager.Instance.NextCell.OffsetCoord))
                {
                    CellGrid.Instance.Hero.CallMove(cell, Random.Range(CellGrid.Instance.Hero.Animator.SmallJumpHeightMin, CellGrid.Instance.Hero.Animator.SmallJumpHeightMax));
                    TutorialManager.Instance.StopPulse();
                }
                break;
            case 14:
                if (cell.OffsetCoord.Equals(TutorialManager.Instance.NextCell.OffsetCoord) && CellGrid.Instance.Hero.State.Equals(MyHero.States.RangeAttack))
                {
                    CellGrid.Instance.Hero.range.Amount--;
                    // Step 14 spends one range item and raises a static flag instead of moving the
                    // hero or calling CallRangeAttack. Apart from the pulse stopping, the flag is
                    // the only other effect here.
                    ExplosiveBarrel.tutExplosion = true;
                    TutorialManager.Instance.StopPulse();
                }
                break;
            case 15:
                if (cell.OffsetCoord.Equals(TutorialManager.Instance.NextCell.OffsetCoord))
                {
                    // Steps 15 and 16 are plain forward moves to (3,2) and (3,3), using the small
                    // random jump height.
                    CellGrid.Instance.Hero.CallMove(cell, Random.Range(CellGrid.Instance.Hero.Animator.SmallJumpHeightMin, CellGrid.Instance.Hero.Animator.SmallJumpHeightMax));
                    TutorialManager.Instance.StopPulse();
                }
                break;
            case 16:
                if (cell.OffsetCoord.Equals(TutorialManager.Instance.NextCell.OffsetCoord))
                {
                    CellGrid.Instance.Hero.CallMove(cell, Random.Range(CellGrid.Instance.Hero.Animator.SmallJumpHeightMin, CellGrid.Instance.Hero.Animator.SmallJumpHeightMax));
                    TutorialManager.Instance.StopPulse();
                }
                break;
            case 17:
                if (cell.OffsetCoord.Equals(TutorialManager.Instance.NextCell.OffsetCoord))
                {
                    // The final step accepts only the exit tile (3,6); a target anywhere else is
                    // never acted on.
                    if (cell.OffsetCoord.Equals(new Vector2(3, 6)))
                    {
                        CellGrid.Instance.Hero.CallMove(cell, CellGrid.Instance.Hero.Animator.BigJumpHeight);
                        TutorialManager.Instance.StopPulse();
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Hovering only records the cell in CellGrid.Instance.Highlighted and, unlike the base class,
    /// leaves the cell's marking untouched. Paths and ranges drawn by the step setups therefore
    /// survive hovering.
    /// </summary>
    public override void OnCellSelected(Cell cell)
    {
        CellGrid.Instance.Highlighted = cell;
    }

    /// <summary>
    /// Moving off a cell clears the recorded highlight without calling UnMark, so step markings
    /// stay visible.
    /// </summary>
    public override void OnCellDeselected(Cell cell)
    {
        CellGrid.Instance.Highlighted = null;
    }

    /// <summary>
    /// Sets up whichever step is current, on each entry. NextCell is nulled first, so a step that
    /// makes no CallSetNextCell call leaves cell clicks blocked by the guard in OnCellClicked. That
    /// happens on a scene mismatch in steps 4, 8 and 13, for step 9 when the hero is not in Move
    /// state, and for any step without a case.
    /// </summary>
    public override void OnStateEnter()
    {
        TutorialManager.Instance.NextCell = null;
        // UpdateAbility runs on every entry, before any branch below reads Hero.State.
        CellGrid.Instance.Hero.UpdateAbility();
        switch (TutorialManager.Instance.Step)
        {
            case 1:
                // Step 1 turns MySquare highlighting off while teaching a plain forward move to
                // (3,1), and step 2 turns it back on.
                MySquare.dontHighlight = true;
                TutorialManager.Instance.CallSetNextCell("Welcome                                     to the Infinite West tutorial", 
                                                  "Swipe up                                     to move forward", TutorialManager.GetCell(3, 1));
                break;
            case 2:
                MySquare.dontHighlight = false;
               TutorialManager.Instance.CallSetNextCell(
                    "You can swipe up, down, left                                        or right to move",
                     _selectControlCapital + " the enemy's tile to see                                             its attack pattern",
                    TutorialManager.GetCell(3, 3));
                break;
            case 3:
                // Clears the highlight switch that step 2's unit click turned on.
                highlightTile.enableHighlight = false;
                MySquare.dontHighlight = false;
                TutorialManager.Instance.CallSetNextCell(
                     "You can freely move around                                           once all enemies are removed",
                    _selectControlCapital + " the pulsating tile to                                      continue to the next land",
                    TutorialManager.GetCell(3, 6));
                break;
            case 4:
                // Steps 4, 8 and 13 run their setup only when TutorialManager.Instance.Scene is 2,
                // 3 or 4 respectively, and they call Initialize before targeting the first tile.
                if (TutorialManager.Instance.Scene.Equals(2))
                {
                    MySquare.dontHighlight = true;
                    TutorialManager.Instance.Initialize();
                    TutorialManager.Instance.CallSetNextCell(
                        "Lands may contain                                                collectable ability items",
                        "Swipe up to move forward                                                 and collect the boot",
                       TutorialManager.GetCell(3, 1));
                }
                break;
            case 5:
                MySquare.dontHighlight = false;
                TutorialManager.Instance.CallSetNextCell(
                   "Enemies will attack once you are                                          within their attack range",
                    _selectControlCapital + " the enemy's tile to see                                               its attack pattern",
                    TutorialManager.GetCell(0, 1));
                break;
            case 6:
                // Step 6 has two setups chosen by Hero.State. In Jump state it draws the hero's
                // movement path and targets (1,1). Otherwise it marks (1,1) as the next movable
                // step and asks for the jump button.
                if (CellGrid.Instance.Hero.State.Equals(MyHero.States.Jump))
                {
                    // The button pulse is stopped because the jump ability is already active.
                    MyHero.pulsateButton = false;
                    CellGrid.Instance.Hero.MarkMovementPath();
                    TutorialManager.Instance.CallSetNextCell(
                       "Once the dashing ability is activated,                                            the dash pattern is shown",
                         _selectControlCapital + " the pulsating tile to                                      perform a dash attack", TutorialManager.GetCell(1, 1));
                }
                else
                {
                    TutorialManager.Instance.MarkNextMovableStep(TutorialManager.GetCell(1, 1));
                    TutorialManager.Instance.CallSetNextButton("Items can be used to activate                                  special abilities",
                                                          _selectControlCapital + " the dash button to activate the dashing ability",
                                             CellGrid.Instance.Hero.jump);
                }
                break;
            case 7:
                TutorialManager.Instance.CallSetNextCell(
                    "Attack enemies by dashing to the                                         tiles above, below or next to them",
                     _selectControlCapital + " the pulsating tile to                                        proceed to the next land", TutorialManager.GetCell(3, 6));
                break;
            case 8:
                MySquare.dontHighlight = true;
                // dontHighlight is set before the scene check, so it applies even when Scene is
                // not 3.
                if (TutorialManager.Instance.Scene.Equals(3))
                    {
                        TutorialManager.Instance.Initialize();
                        TutorialManager.Instance.CallSetNextCell(
                            "It seems like that last enemy’s                                          attack did some damage",
                            "Swipe right to move to the right                                        and collect the canteen",
                           TutorialManager.GetCell(4, 0));
                    }
                break;
            case 9:
                // Step 9 prompts for the heal button only when the hero is in Move state;
                // otherwise nothing is set up.
                if (CellGrid.Instance.Hero.State.Equals(MyHero.States.Move))
                {
                    TutorialManager.Instance.CallSetNextButton("Health can be recovered by                                       using the healing ability",
                                                      _selectControlCapital + " the heal button to                                       recover one heart",
                                                    CellGrid.Instance.Hero.heal);
                }
                break;
            case 10:
                // The pulse started for the heal button in step 9 is turned off on entering step
                // 10.
                MyHero.pulsateButton = false;
                TutorialManager.Instance.CallSetNextCell(
                    "Notice that using the healing                                          ability counts as a turn",
                    "Swipe up to move forward and                                             collect the ammunition",
                     TutorialManager.GetCell(4, 1));
                break;
            case 11:
                MySquare.dontHighlight = false;
                // Steps 11 and 14 follow the same pattern. In RangeAttack state they clear marks,
                // draw the attack range and target a cell, passing an extra true argument.
                // Otherwise they mark the next movable step, stop the pulse, clear marks and ask
                // for the range button.
                if (CellGrid.Instance.Hero.State.Equals(MyHero.States.RangeAttack))
                {
                    MyHero.pulsateButton = false;
                    // InstructionManager.step11b is raised here and lowered again when step 12 is
                    // entered.
                    InstructionManager.step11b = true;
                    CellGrid.Instance.Cells.ForEach(c => c.UnMark());
                    CellGrid.Instance.Hero.MarkAttackRangePath();
                    TutorialManager.Instance.CallSetNextCell(
                        "Multiple enemies can be attacked                                               when using the shooting ability",
                               _selectControlCapital + " the pulsating tile to                                          attack both enemies",
                     TutorialManager.GetCell(2, 3), true);
                }
                else
                {
                    TutorialManager.Instance.MarkNextMovableStep(TutorialManager.GetCell(2, 3));
                    TutorialManager.Instance.StopPulse();
                    CellGrid.Instance.Cells.ForEach(c => c.UnMark());
                    TutorialManager.Instance.CallSetNextButton("The shooting ability can be used to attack nearby or far away enemies",
                                                      _selectControlCapital + " the shoot button to                                           activate the shooting ability",
                                                    CellGrid.Instance.Hero.range);
                }
                break;
            case 12:
                // Lowers the flag raised in step 11's RangeAttack branch.
                InstructionManager.step11b = false;
                TutorialManager.Instance.CallSetNextCell(
                      "All enemies in the shooting                                                    direction will be attacked",
                     _selectControlCapital + " the pulsating tile to                                              continue to the next land",
                    TutorialManager.GetCell(3, 6));
                break;
            case 13:
                // dontHighlight is set before the scene check, so it applies even when Scene is
                // not 4.
                MySquare.dontHighlight = true;
                if (TutorialManager.Instance.Scene.Equals(4))
                {
                    TutorialManager.Instance.Initialize();
                    TutorialManager.Instance.CallSetNextCell(
                        "Each land contains one                                 explosive barrel",
                        "Swipe up to move forward and                                                  collect the shoot item",
                                  TutorialManager.GetCell(3, 1));
                }
                break;
            case 14:
                MySquare.dontHighlight = false;
                if (CellGrid.Instance.Hero.State.Equals(MyHero.States.RangeAttack))
                {
                    MyHero.pulsateButton = false;
                    CellGrid.Instance.Cells.ForEach(c => c.UnMark());
                    CellGrid.Instance.Hero.MarkAttackRangePath();
                    TutorialManager.Instance.CallSetNextCell(
                        "Detonating a barrel will cause all surrounding enemies to be attacked",
                                   _selectControlCapital + " the pulsating tile to                                           detonate the barrel",
                          TutorialManager.GetCell(3, 3), true);
                }
                else
                {
                    TutorialManager.Instance.MarkNextMovableStep(TutorialManager.GetCell(3, 3));
                    TutorialManager.Instance.StopPulse();
                    CellGrid.Instance.Cells.ForEach(c => c.UnMark());
                    TutorialManager.Instance.CallSetNextButton("Explosive barrels can only be                                               detonated by shooting them",
                                                          _selectControlCapital + " the shoot button to                                            activate the shooting ability",
                                                        CellGrid.Instance.Hero.range);
                }
                break;
            case 15:
                // Step 15 turns highlighting off again for two plain forward moves, and step 17
                // turns it back on.
                MySquare.dontHighlight = true;
                TutorialManager.Instance.CallSetNextCell(
                     "Notice that the dark enemy was                                                stunned after the attack",
                    "Swipe up                                       to move forward", TutorialManager.GetCell(3, 2));
                break;
            case 16:
                TutorialManager.Instance.CallSetNextCell(
                    "Stunned enemies will return                                    the next turn",
                    "Swipe up to move forward and                                              attack the returned enemy", TutorialManager.GetCell(3, 3));
                break;
            case 17:
                MySquare.dontHighlight = false;
                // MoveArrow.showArrow is set only here and is never cleared anywhere in this
                // class.
                MoveArrow.showArrow = true;
                TutorialManager.Instance.CallSetNextCell(
                    "Achievements can be seen by pressing                                           the GameCenter button",
                     _selectControlCapital + " the pulsating tile to exit" +
                     " the tutorial and start the game", TutorialManager.GetCell(3, 6));
                break;
        }
    }

    public override void OnStateExit()
    {
        // Leaving the state clears the marks on every cell, including any paths and ranges drawn
        // by the step setups.
        CellGrid.Instance.Cells.ForEach(c => c.UnMark());
    }
}
