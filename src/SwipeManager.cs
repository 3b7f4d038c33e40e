/*
 * Reads single-finger swipes on touch platforms while the hero is in its move state and not
 * moving, then turns the swipe's diagonal quadrant into a grid direction. It clicks the
 * neighbouring cell in that direction through the grid's current state, as a tap would.
 */
using UnityEngine;
using System;
public class SwipeManager : MonoBehaviour {
	public float minSwipeLength;
 
	private Vector2 firstPressPos;
	private Vector2 secondPressPos;
	private Vector2 currentSwipe;

	public static bool _allowSwipe = true;

	public enum Swipe { None, Up, Down, Left, Right };

	[Range (0,100f)]
	public static SwipeManager.Swipe swipeDirection;

	private static SwipeManager _instance;

	bool _onTouch;

	public static SwipeManager Instance
	{
		get
		{
			if (_instance == null) {
				// The first access looks up a GameObject named "SwipeManager" and caches its
				// component for later calls.
				_instance = GameObject.Find("SwipeManager").GetComponent<SwipeManager>();
			}
			return _instance;
		}
	}

 
	// Update is called once per frame
	void Update () {
		if (CellGrid.Instance.NotTransitioning()) {
			// A missing or empty swipe setting logs and skips detection. Otherwise the setting's
			// text must parse as a bool for swipes to be read.
			if (String.IsNullOrEmpty(DataManager.GetString(DataManager.Settings.swipe))) {
				Debug.Log("Swipe disabled");
				return;
			}
		if (PlatformCheck.Instance.CurrentPlatform.Equals(PlatformCheck.Platform.Touch) && CellGrid.Instance.Hero.State.Equals(MyHero.States.Move) && !CellGrid.Instance.Hero.State.Equals(MyHero.States.Heal) && bool.Parse(DataManager.GetString(DataManager.Settings.swipe)) && !CellGrid.Instance.Hero.isMoving)
		{
			DetectSwipe();
		}
		}
	}

	public void DetectSwipe() {
		if (Input.touches.Length == 1)
		{
			if (!_onTouch)
			{
				_onTouch = true;
				
			}
			if (_allowSwipe) {
				Touch t = Input.GetTouch(0);
				var dir = Vector2.zero;
				if (t.phase == TouchPhase.Began)
				{
					firstPressPos = new Vector2(t.position.x, t.position.y);
				}
				// currentSwipe keeps its value between frames and is recomputed only on the Moved,
				// Ended or Canceled phases.
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled || t.phase == TouchPhase.Moved)
				{
					secondPressPos = new Vector2(t.position.x, t.position.y);
					currentSwipe = new Vector3(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);
				}
				if (currentSwipe.magnitude < minSwipeLength)
				{
					swipeDirection = Swipe.None;
					return;
				}
				// After normalizing, only the signs of x and y decide the direction.
				currentSwipe.Normalize();

				// Up-left maps to Left, down-right to Right, down-left to Down and up-right to Up.
				// For example, (-30, 40) gives Left. A swipe with x or y exactly zero matches none
				// of these, so dir stays zero.
				if (currentSwipe.y > 0 && currentSwipe.x < 0)
				{
					swipeDirection = Swipe.Left;
					dir = Vector2.left;
				}
				else if (currentSwipe.y < 0 && currentSwipe.x > 0)
				{
					swipeDirection = Swipe.Right;
					dir = Vector2.right;
				}
				else if (currentSwipe.x < 0 && currentSwipe.y < 0)
				{
					swipeDirection = Swipe.Down;
					dir = Vector2.down;
				}
				else if (currentSwipe.x > 0 && currentSwipe.y > 0)
				{
					swipeDirection = Swipe.Up;
					dir = Vector2.up;
				}

				// The target is the cell whose OffsetCoord equals the hero's offset plus dir. With
				// a zero dir, that is the hero's own cell.
				CellGrid.Instance.CellGridState.OnCellClicked(CellGrid.Instance.Cells.Find(c => c.OffsetCoord.Equals(CellGrid.Instance.Hero.Cell.OffsetCoord + dir)));

		}

	}
}
}
