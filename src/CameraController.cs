/*
 * Places the camera for a grid game in one of two views, top-down or bird's-eye, each with a base
 * pose plus a small offset from the target unit's grid cell. Awake sets a starting pose.
 * CallCameraAnimation runs a coroutine that interpolates to the other view and only then flips
 * CamMode. Update follows the target while following is on and CellGrid's transition is neither
 * darkening nor lightening, either snapping to the goal or stepping toward it. Instance finds the
 * component on the object named "Main Camera" and caches it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraController : MonoBehaviour {
    public enum CameraMode
    {
        TopDown,
        BirdsEye
    }
    public enum FollowMode
    {
        instant,
        slow
    }
    [Header("Following")]
    public bool ActivateFollow;
    public Transform Target;
    /// <summary>
    /// CalculateOffset looks this name up with GameObject.Find only while Target is empty, then
    /// stores the result in Target, so the search runs once.
    /// </summary>
    [Tooltip("Leave empty if you put a target object in the transform above")]
    public string TargetString;
    public float FollowSpeed;
	public FollowMode Mode;

    [Header("Constraints")]
    public bool UseContstraints;

    [Header("Top Down")]

    public Vector3 UpperLeftPointTop;
	public Vector3 LowerRightPointTop;
    [Header("Birds Eye")]

    public Vector3 UpperLeftPointBird;
	public Vector3 LowerRightPointBird;

    [Header("CamAnimations")]
    [Space(10)]
    public Vector3 StartPosBird;
    [Space(10)]
    [Header("CamAnimations")]
    public Vector3 StartPosTop;
	public KeyCode SwitchView;
    /// <summary>
    /// Base local positions and Euler rotations of the two views; CalculateOffset is added to the
    /// positions. CameraAnimation resets CamBirdsEyeRot to fixed angles on every call, so an
    /// inspector value for it does not last.
    /// </summary>
    public Vector3 CamBirdsEyePos, CamBirdsEyeRot, CamTopDownPos, CamTopDownRot;
    /// <summary>
    /// CallCameraAnimation animates this transform, while Awake and Follow move this component's
    /// own transform.
    /// </summary>
    public Transform Cam;
    public CameraMode CamMode;
    public float MinDistanceFromHero;

    bool _onTouch;

    float rotated;
    Vector3 _startPostion;

    static CameraController _instance;


    bool _allowRotation = true;


    void Awake()
    {
        // These are the same angles CameraAnimation writes into CamBirdsEyeRot. The top-down view
        // turns to CamTopDownRot instead.
        transform.localEulerAngles = new Vector3(-35.0186f, -38.4765f, 58.5f );
        switch (CamMode)
        {
            case CameraMode.BirdsEye:
                transform.localPosition = StartPosBird;
                break;
            case CameraMode.TopDown:
                transform.localPosition = StartPosTop;
                transform.localEulerAngles = CamTopDownRot;
                break;
        }
    }
    /// <summary>
    /// Targets whichever view is not current: when CamMode is TopDown, e becomes true and the
    /// camera goes to bird's-eye. speed is passed as the duration in seconds, so a larger value
    /// gives a slower change.
    /// </summary>
    public void CallCameraAnimation(float speed)
    {
        bool e = false;
        if(CamMode.Equals(CameraMode.TopDown))
        {
            e = true;
        }
        StartCoroutine(CameraAnimation(Cam, e, speed));
    }
    /// <summary>
    /// Filled on first access; if no object named "Main Camera" exists, Find returns null and the
    /// GetComponent call throws.
    /// </summary>
    public static CameraController Instance {     
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.Find("Main Camera").GetComponent<CameraController>();
            }
            return _instance;

        }
    }

    /// <summary>
    /// Gives per-axis signed differences in the range -180 to 180, so a current y of 350 and a
    /// target of 10 yield +20 rather than -340.
    /// </summary>
    Vector3 ShortestRotation(Vector3 currentEuler, Vector3 targetEuler)
    {
        return new Vector3(Mathf.DeltaAngle(currentEuler.x, targetEuler.x), Mathf.DeltaAngle(currentEuler.y, targetEuler.y), Mathf.DeltaAngle(currentEuler.z, targetEuler.z));
    }

    /// <summary>
    /// Linear interpolation by time / duration; with duration 2, one second in puts position and
    /// rotation halfway. Position works in local space and rotation in world Euler angles. The goal
    /// offset is computed once here, so a target that moves during the animation is not tracked.
    /// </summary>
    IEnumerator CameraAnimation(Transform current, bool birdsEye, float duration)
    {
        Vector3 startPosition = current.localPosition;
        Vector3 startRotation = current.eulerAngles;
        float time = 0;
        CamBirdsEyeRot = new Vector3(-35.0186f, -38.4765f, 58.5f);
        if (birdsEye)
        {           
            Vector3 targetPosition = CamBirdsEyePos + CalculateOffset() - startPosition;
            Vector3 targetRotation = ShortestRotation(startRotation, CamBirdsEyeRot);

            while (time <= duration)
            {
                current.localPosition = startPosition + time / duration * targetPosition;
                current.eulerAngles = startRotation + time / duration * targetRotation;
                time += Time.deltaTime;
                yield return null;
            }
            // The loop exits once time passes duration, with a last fraction below 1, so this
            // snaps to the exact goal.
            current.localPosition = startPosition + targetPosition;
            current.eulerAngles = startRotation + targetRotation;
            // CamMode changes only after the animation ends, so Follow and CalculateOffset keep
            // using the old view's values until then.
            CamMode = CameraMode.BirdsEye;
        }
        else
        {
            Vector3 targetPosition = CamTopDownPos + CalculateOffset() - startPosition;
            Vector3 targetRotation = ShortestRotation(startRotation, CamTopDownRot);
            while (time <= duration)
            {
                current.localPosition = startPosition + time / duration * targetPosition;
                current.eulerAngles = startRotation + time / duration * targetRotation;
                time += Time.deltaTime;
                yield return null;
            }
            current.localPosition = startPosition + targetPosition;
            current.eulerAngles = startRotation + targetRotation;
            CamMode = CameraMode.TopDown;
        }
        
    }
    bool BusyTransitioning()
    {
        return CellGrid.Instance._transition.BusyDarkening || CellGrid.Instance._transition.BusyLightening;
    }
    void Update () {
            
        if (ActivateFollow && !BusyTransitioning())
        {
            Follow(FollowSpeed);
        }
	}
    /// <summary>
    /// Returns, in radians, the arctangent of the c-to-b distance over the a-to-c distance; with
    /// both distances equal it returns about 0.785.
    /// </summary>
    float CalculateAngle(Vector3 a, Vector3 b, Vector3 c)
    {
        float gegenkathete = Vector3.Distance(c, b);
        float ankathete = Vector3.Distance(a, c);
        return Mathf.Atan(gegenkathete / ankathete);
    }
    /// <summary>
    /// The goal is the current view's base position plus the target's cell offset. Instant mode
    /// snaps to it in one frame.
    /// </summary>
    public void Follow(float speed) {       
        Vector3 posToReach = Vector3.zero;
        if(CamMode.Equals(CameraMode.TopDown))
        {
            posToReach = CamTopDownPos + CalculateOffset();
        }
        else
        {
            posToReach = CamBirdsEyePos + CalculateOffset();
        }
        if(Mode.Equals(FollowMode.instant))
        {
            transform.localPosition = posToReach;
        }
        else
        { 
        // Moves a fixed speed / 5000 units per frame, for example 0.01 when speed is 50. The step
        // therefore depends on frame rate.
        transform.localPosition = Vector3.MoveTowards(transform.localPosition, posToReach, speed / 5000);
        }
    }
	/// <summary>
	/// Maps the target unit's cell column and row to the range around the grid centre and scales
	/// them. For a grid 10 wide, column 0 gives x = 0.1 * (0 - 5) / 5 = -0.1 and column 5 gives 0.
	/// Bird's-eye uses half the y scale, and z is always 0. The target needs a Unit component with
	/// a Cell.
	/// </summary>
	public Vector3 CalculateOffset(){
		Vector3 addOnPos = Vector3.zero;
		if(Target == null)
		{
			Target = GameObject.Find(TargetString).transform;
		}

        if (CamMode.Equals(CameraMode.TopDown))
        {
            addOnPos = new Vector3(
                0.1f * ((Target.GetComponent<Unit>().Cell.OffsetCoord.x - CellGrid.Instance.GridWidth / 2) / (CellGrid.Instance.GridWidth / 2)),
                0.1f * ((Target.GetComponent<Unit>().Cell.OffsetCoord.y - CellGrid.Instance.GridHeight / 2) / (CellGrid.Instance.GridHeight / 2)));
        }
        else
        {
            addOnPos = new Vector3(
                0.1f * ((Target.GetComponent<Unit>().Cell.OffsetCoord.x - CellGrid.Instance.GridWidth / 2) / (CellGrid.Instance.GridWidth / 2)),
                0.05f * ((Target.GetComponent<Unit>().Cell.OffsetCoord.y - CellGrid.Instance.GridHeight / 2) / (CellGrid.Instance.GridHeight / 2)));
        }

		return addOnPos;
	}

	/// <summary>
	/// Copies only the chosen world axes of Target's position onto the camera and leaves the other
	/// axes as they are.
	/// </summary>
	public void CenterTarget(bool x, bool y, bool z) {
        Vector3 pos = transform.position;
        if (x)
        {
            pos.x = Target.position.x;
        }
        if (y)
        {
            pos.y = Target.position.y;
        }
        if (z)
        {
            pos.z = Target.position.z;
        }
        transform.position = pos;
    }
	

}
