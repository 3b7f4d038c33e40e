/*
 * Shows the end-of-run screen. On enable it hides any open pause menu, computes a score, updates
 * the leaderboard, darkens the level, and flies each child to its menu position in turn. It then
 * writes the leaderboard into a text field. Main and Quick modes run the same sequence, except
 * that Quick rows also show the land reached and Quick ends by calling Restart on the data
 * manager. The current run is highlighted if its leaderboard position matches a row; otherwise it
 * is appended below the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class Exit : TransitionEffects {

    [Tooltip("Make sure the buttons are the first children in this list (In the order you want them from top to bottom)")]
    [SerializeField]
    private List<GameObject> _children;
    /// <summary>
    /// _inMenuPositions[i] is the fly-in target for _children[i], so this list needs at least as
    /// many entries as _children.
    /// </summary>
    [SerializeField]
    private List<Vector2> _inMenuPositions;
    [SerializeField]
    private Text _leaderBoard;

    void OnEnable()
    {
        StartCoroutine(Enabling());

        // GameObject.Find only sees active objects, so this hides a pause menu that is still
        // showing when this screen appears.
        if (GameObject.Find("PauseMenu") != null)
            GameObject.Find("PauseMenu").gameObject.SetActive(false);
    }

    bool NotBusyDarkening() {
        return !BusyDarkeningPart;
    }

    bool NotFlyingIn()
    {
        return !BusyFlyingIn;
    }

    bool NotBusyLightening() {
        return !BusyLighteningPart;
    }

    IEnumerator Enabling() {
        if (CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Main)) {
            int level = DataManager.GetInt(DataManager.SaveData.level);
            int killCount = DataManager.GetInt(DataManager.SaveData.killCount);
            int noUpgrades = ScoreManager.NoUpgrades;

            // Worked example: level 3, 2 upgrades and 10 kills give (3 + 2) * 1.1 * 1000 = 5500.
            // The value is shown only when no leaderboard row is highlighted.
            int score = Mathf.RoundToInt((level + noUpgrades) * (1 + 0.01f * killCount) * 1000);
            DataManager.Instance.UpdateLeaderBoard();

            yield return StartCoroutine(LevelDarken(1f, 20f));

            for (int i = 0; i < _children.Count; i++) {
                _children[i].SetActive(true);
                // Each child waits for the previous child's fly-in to finish, so they arrive one
                // after another.
                yield return StartCoroutine(FlyIn(_children[i].transform.localPosition, _inMenuPositions[i], _children[i].transform, 20f));
            }

            string[] scores = DataManager.Instance.GetLeaderBoard();
            bool placedOnLeaderBoard = false;
            for (int i = 0; i < scores.Length; i++) {
                // Each entry is comma-separated, and field 0 is shown as the bounty.
                string[] split = scores[i].Split(',');
                // The first row assigns instead of appending, so no leading newline is written. If
                // the field already holds text from an earlier showing, every row is appended
                // after that text.
                if (_leaderBoard.text.Length == 0) {
                    // LeaderBoardPosition is 1-based while i is 0-based, hence the minus one;
                    // position 2 highlights the row at i = 1.
                    if (i == DataManager.Instance.LeaderBoardPosition-1) {
                        _leaderBoard.text = "<color=#FFCA00FF>" + (i + 1) + ".\tBOUNTY: $" + split[0] + "</color>";
                        placedOnLeaderBoard = true;
                    }
                    else {
                        _leaderBoard.text = (i + 1) + ".\tBOUNTY: $" + split[0];
                    }
                }
                else {
                    if (i == DataManager.Instance.LeaderBoardPosition-1) {
                        _leaderBoard.text += ("\n<color=#FFCA00FF>" + (i + 1) + ".\tBOUNTY: $" + split[0] + "</color>");
                        placedOnLeaderBoard = true;
                    }
                    else
                        _leaderBoard.text += ("\n" + (i + 1) + ".\tBOUNTY: $" + split[0]);
                }
            }

            // When the run is off the board, the computed score is appended on its own highlighted
            // line with no rank.
            if (!placedOnLeaderBoard) {
                _leaderBoard.text += "\n<color=#FFCA00FF>\tBOUNTY: $" + score + "</color>";
            }
            yield return null;
        }
        if (CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Quick)) {
            int level = DataManager.GetInt(DataManager.SaveData.level);
            int killCount = DataManager.GetInt(DataManager.SaveData.killCount);
            int noUpgrades = ScoreManager.NoUpgrades;

            int score = Mathf.RoundToInt((level + noUpgrades) * (1 + 0.01f * killCount) * 1000);
            DataManager.Instance.UpdateLeaderBoard();

            yield return StartCoroutine(LevelDarken(1f, 20f));

            for (int i = 0; i < _children.Count; i++) {
                _children[i].SetActive(true);
                yield return StartCoroutine(FlyIn(_children[i].transform.localPosition, _inMenuPositions[i], _children[i].transform, 20f));
            }

            string[] scores = DataManager.Instance.GetLeaderBoard();
            bool placedOnLeaderBoard = false;
            for (int i = 0; i < scores.Length; i++) {
                // Quick entries need at least two fields: field 1 is shown as the land and field 0
                // as the bounty.
                string[] split = scores[i].Split(',');
                if (_leaderBoard.text.Length == 0) {
                    if (i == DataManager.Instance.LeaderBoardPosition-1) {
                        _leaderBoard.text = "<color=#FFCA00FF>" + (i+1) + ".\tLAND: " + split[1] + "\tBOUNTY: $" + split[0] + "</color>";
                        placedOnLeaderBoard = true;
                    }
                    else {
                        _leaderBoard.text = (i+1) + ".\tLAND: " + split[1] + "\tBOUNTY: $" + split[0];
                    }
                }
                else {
                    if (i == DataManager.Instance.LeaderBoardPosition-1) {
                        _leaderBoard.text += ("\n<color=#FFCA00FF>" + (i + 1) + ".\tLAND: " + split[1] + "\tBOUNTY: $" + split[0] + "</color>");
                        placedOnLeaderBoard = true;
                    }
                    else
                        _leaderBoard.text += ("\n" + (i + 1) + ".\tLAND: " + split[1] + "\tBOUNTY: $" + split[0]);
                }
            }

            if (!placedOnLeaderBoard) {
                _leaderBoard.text += "\n<color=#FFCA00FF>\tLAND: " + level + "\tBOUNTY: $" + score + "</color>";
            }

            // Only the Quick branch calls Restart, and only after the leaderboard text is built.
            DataManager.Instance.Restart();
            yield return null;
        }
    }
}
