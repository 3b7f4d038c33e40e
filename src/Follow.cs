using UnityEngine;

public class Follow : MonoBehaviour
{
    #region Variables
    
	/// The Target to Follow
	public Transform Target;

	/// Add a variable to preset a target in case it is instantiated or if there is no Target. Ex: "Player"
	[TooltipAttribute("Leave empty if you put a target object in the transform above")]
	public string TargetString;

	/// Speed used to follow the target, will be divided by 1000
	public float FollowSpeed;

	/// Follow mode, it will set if the target will use an Instant follow or a slower position being a bit prettier
	public FollowMode Mode;

	public enum FollowMode { instant, slow }

	[Header("Follow axis")]

    /// If true it will use X of the Target position
    public bool x;
    /// If true it will use Y of the Target position
    public bool y;
    /// If true it will use Z of the Target position
    public bool z;

    /// Used to store the offset between Transform and target transform
    private Vector3 _offSet;

	[Header("Constraints")]

    /// Use constraints to set limits to the object that is following the target
    public bool UseContstraints;

    /// Upper left point constraint
    public Vector3 UpperLeftPoint;
    /// Lower right point constraint
    public Vector3 LowerRightPoint;

    #endregion

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        //Find the target by a given string
        if (!string.IsNullOrEmpty(TargetString))
        {
            // Resolves the target once by name and then clears the string; GameObject.Find throws
            // here if no object has that name.
            Target = GameObject.Find(TargetString).transform;
            TargetString = null;
            // Snaps to the target's X only, then records the remaining offset used on every
            // following frame.
            CenterTarget(true, false, false);
            UpdateOffset();
        }

        //Instantly go to the position
        if (Mode.Equals(FollowMode.instant))
        {
            // Axes that are not followed keep this object's current value.
            Vector3 targetPos = this.transform.position;             //Stores the positio of this
            if (x) targetPos.x = Target.position.x + _offSet.x;         //X of the target to the target pos
            if (y) targetPos.y = Target.position.y + _offSet.y;
            if (z) targetPos.z = Target.position.z + _offSet.z;

            transform.position = targetPos;     //Set the current position
           
         }
        //Follow the position in a slower way
        else
        {

            Vector3 newPos = this.transform.position;            //Stores the positio of this
            if (x) newPos.x = Target.position.x + _offSet.x;        //X of the target to the target pos
            if (y) newPos.y = Target.position.y + _offSet.y;
            if (z) newPos.z = Target.position.z + _offSet.z;

            // FollowSpeed is divided by 1000 and used per frame, with no deltaTime, so the speed
            // depends on frame rate; e.g. 50 moves 0.05 units a frame.
            transform.position = Vector3.MoveTowards(transform.position, newPos, FollowSpeed / 1000);
        }

        // Clamp wants UpperLeftPoint below LowerRightPoint on every axis; with y increasing upward
        // an upper-left y would usually be the larger one, so the two points may need to be
        // entered in that order.
        if (UseContstraints)
            transform.position = new Vector3(Mathf.Clamp(transform.position.x, UpperLeftPoint.x, LowerRightPoint.x),
                Mathf.Clamp(transform.position.y, UpperLeftPoint.y, LowerRightPoint.y), 
                Mathf.Clamp(transform.position.z, UpperLeftPoint.z, LowerRightPoint.z)
                );
    }

	/// Updates the offSet. Can be called internally
	public void UpdateOffset()
    {
        // The offset keeps whatever gap existed at this moment; call it again after moving either
        // object by hand.
        _offSet = this.transform.position - Target.transform.position;
    }

	/// Centers the transform to the target position
	public void CenterTarget(bool x, bool y, bool z)
    {
        Vector3 pos = this.transform.position;             //Stores the positio of this
        if (x)
            pos.x = Target.position.x;         //X of the target to the target pos
        if (y)
            pos.y = Target.position.y;
        if (z)
            pos.z = Target.position.z;

        this.transform.position = pos;     //Set the current position
    }

}
