/*
 * Spends one stored revive to bring the hero back after game over. It restores hit points and the
 * hero's place among the grid's units, resumes the time scale captured on Awake, ends the current
 * turn and hides the game-over UI. With no revives left it instead shows one of two overlays,
 * chosen by the PurchasedGame flag, and changes nothing else.
 */
using UnityEngine;

public class Continue : MonoBehaviour
{
    /// <summary>
    /// Captured on Awake and written back to Time.timeScale when a revive is used.
    /// </summary>
    private float currentTimeScale;

    void Awake()
    {
        currentTimeScale = Time.timeScale;
    }

    public void UseRevive()
    {
        // With zero revives, players without the PurchasedGame flag set to 1 get ReviveOverlayFG,
        // and those with it get ReviveOverlay.
        if(PlayerPrefs.GetInt("Revives") == 0 && PlayerPrefs.GetInt("PurchasedGame") != 1)
        {
            GameObject.Find("Canvas").transform.Find("ReviveOverlayFG").gameObject.SetActive(true);
        }

//CHECKING FOR IF THE PAID VERSION IS PURCHASED
        if (PlayerPrefs.GetInt("Revives") == 0 && PlayerPrefs.GetInt("PurchasedGame") == 1)
        {
            GameObject.Find("Canvas").transform.Find("ReviveOverlay").gameObject.SetActive(true);
        }



        // This block runs only with at least one revive stored, and it takes one away before
        // anything else.
        if (PlayerPrefs.GetInt("Revives") > 0)
        {
            PlayerPrefs.SetInt("Revives", PlayerPrefs.GetInt("Revives") - 1);
            EnableCollider.disableCol = true;
            EnemyCollider.disableCol = true;
            Revives.updateRevive = true;
            RevivesRemaining.updateRevive = true;

            PlayerPrefs.SetInt("Rolling", 0);
            MyHero.dontJump = false;

            Time.timeScale = currentTimeScale;
            CellGrid.endingTurn = true;
            // The hero comes back at full hit points, and its cell is marked taken again so other
            // units cannot enter it.
            CellGrid.Instance.Hero.HitPoints = CellGrid.Instance.Hero.TotalHitPoints;
            // A dead hero leaves the grid's units at the next turn change; revived, it stands on
            // its cell again and takes its turns.
            if (!CellGrid.Instance.Units.Contains(CellGrid.Instance.Hero))
                CellGrid.Instance.Units.Add(CellGrid.Instance.Hero);
            CellGrid.Instance.Hero.Cell.IsTaken = true;
            CellGrid.Instance.Lives.UpdateHealth();
            StartCoroutine(CellGrid.Instance.Hero.Animator.RandomJump());
            HeroAnimator.Revive = true;

            DataManager.Instance.GameEnded = false;
            // The turn is ended only after the hero is back in the unit list, so the turn change
            // counts it.
            CellGrid.Instance.CallEndTurn();
            OverlayParticles.StopContinuousParticles();
            ExampleCanvasController.particlesPlaying = false;
            DisableParticles.Particles = false;

            // Each of these children is looked up by name under the Canvas object; one missing
            // name makes Find return null and the call throw.
            GameObject.Find("Canvas").transform.Find("Continue").gameObject.SetActive(false);
            GameObject.Find("Canvas").transform.Find("GameOverMenu").gameObject.SetActive(false);
            GameObject.Find("Canvas").transform.Find("Darkener").gameObject.SetActive(false);
            Debug.Log("Current player: " + CellGrid.Instance.CurrentPlayerNumber);
        }
    }
}
