/*
 * Drives a unit's procedural animations as coroutines: hops between grid cells, attack and defend
 * shakes, hit tilts, in-place jumps, base wiggles and scale/alpha pulses, plus bullet firing for
 * soldier units. Most animations share one pattern: a time counter grows by Time.deltaTime until
 * times/speed seconds have passed, a sine of time·π·speed gives the offset, and the transform is
 * reset at the end. The flags Unit.isMoving, Wiggling and MoveDirection.Rotating mark an animation
 * in progress. NotMoving combines them so Shake, Wiggle and MoveAnimation can wait on each other,
 * and FastForwardAnimations snaps whatever is active to its end state. Shooting is split across
 * frames: Shake raises the shoot flag, and FixedUpdate spawns bullets and briefly disables the
 * trigger collider.
 */
using UnityEngine;
using System.Collections;

public class UnitAnimator : MonoBehaviour {

	/// <summary>
	/// Unit component on the same object, fetched in Awake; its name, HitPoints, isMoving and
	/// isAttacking gate or are changed by most animations here.
	/// </summary>
	protected Unit	Unit;
	public GameObject GunSmoke;
	public Transform GunPos;
	/// <summary>
	/// Raised by Shake for soldier units and consumed by the next FixedUpdate, which fires and
	/// lowers it, so one shake fires exactly once.
	/// </summary>
	public bool shoot = false;
	public GameObject muzzle;

	public GameObject BigJumpPrefab0;
	public GameObject BigJumpPrefab1;
	public GameObject BigJumpPrefab2;
	public GameObject BigJumpPrefab3;
	public GameObject BigJumpPrefab4;
	public GameObject BigJumpPrefab5;

	public GameObject SmallJumpPrefab0;
	public GameObject SmallJumpPrefab1;
	public GameObject SmallJumpPrefab2;
	public GameObject SmallJumpPrefab3;
	public GameObject SmallJumpPrefab4;
	public GameObject SmallJumpPrefab5;

	/// <summary>
	/// Impulse magnitude applied along each bullet's up axis in fireBullet.
	/// </summary>
	private int speedOfBullet = 500;
	public GameObject bullet;
	public GameObject modelRotation;
	public GameObject bulletPosition;

	private GameObject scene;

	public GameObject Trigger;

	/// <summary>
	/// Target of the current MoveAnimation, possibly shifted a quarter cell when an item shares the
	/// cell; FastForwardAnimations teleports an interrupted move here.
	/// </summary>
	Vector3 destination;
	public Vector3 Destination {
		get{ return destination; }
		set{ destination = value; }
	}

	private bool wiggling;
	public bool Wiggling {
		get { return wiggling; }
		set { wiggling = value;}
	}

	bool played;
	public bool Played {
		get{ return played; }
		set{ played = value; }
	}

	[Range(0.0f, 20.0f)]
	[Header("MoveAnimation")]
	public float MovementSpeed = 0;
	[Range(0.0f, 20.0f)]
	public float SmallJumpHeightMin = 0;
	[Range(0.0f, 20.0f)]
	public float SmallJumpHeightMax = 0;

	/// <summary>
	/// MoveAnimation treats a move whose height equals this value as a big jump, adding the BigJump
	/// particles and landing sound.
	/// </summary>
	[Range(0.0f, 200.0f)]
	public float BigJumpHeight = 0;

	[Range(1.0f, 10.0f)]
	[Header("AbilityShake")]
	public float AbilityShakeSpeed;
	[Range(0.0f, 5.0f)]
	public float AbilityJumpShakeHeightMin;
	[Range(5.0f, 15.0f)]
	public float AbilityJumpShakeHeightMax;

	[Header("AttackShake")]
	[Range(1.0f, 10.0f)]
	public float AttackShakeSpeed;
	[Range(0.0f, 0.2f)]
	public float AttackShakeHeight;



	public WalkDirection MoveDirection;

	[Range(0.0f, 45.0f)]
	public float HitShakeHeightMin;
	[Range(0.0f, 45.0f)]
	public float HitShakeHeightMax;
	[Header("Wiggle")]
	public GameObject Base;
	[Range(0.0f, 10.0f)]
	public float WiggleSpeed;
	[Range(0.0f, 22.5f)]
	public float MinWiggle;
	[Range(0.0f, 22.5f)]
	public float MaxWiggle;
	/// <summary>
	/// With neither flag set, Wiggle falls back to the Y axis (Vector2.up).
	/// </summary>
	[Tooltip("One must be selected. If you select both it chooses a random axis")]
	public bool useX = true;
	[Tooltip("One must be selected. If you select both it chooses a random axis")]
	public bool useY = true;

	void Awake(){
		Wiggling = false;
		Unit = GetComponent<Unit> ();}

	/// <summary>
	/// The trigger collider is disabled before bullets spawn; each fireBullet call starts a
	/// Reactivate that re-enables it 0.01 s later. BlueSoldier fires three bullets per shot, every
	/// other unit one.
	/// </summary>
	void FixedUpdate() {
		if (shoot == true) {
			Trigger.GetComponent<Collider>().enabled = false;
			var pos = bulletPosition.transform.position;
			fireBullet(pos);
			if(Unit.name == "BlueSoldier")
			{
				fireBullet(pos);
				fireBullet(pos);
			}

			shoot = false;

		}

	}

	/// <summary>
	/// Spawns a bullet at pos, copies the model's rotation, and pushes it along its own up axis, so
	/// it travels the way the model faces. BlueSoldier adds a random -5 to 5 degree z offset per
	/// bullet, fanning its three shots.
	/// </summary>
	void fireBullet(Vector3 pos) {
		var b = Instantiate (bullet, pos, Quaternion.identity);

		var modelSpread = modelRotation.transform.eulerAngles;
		if(Unit.name == "BlueSoldier")
		{
			 modelSpread = new Vector3(modelRotation.transform.eulerAngles.x  , modelRotation.transform.eulerAngles.y, modelRotation.transform.eulerAngles.z + UnityEngine.Random.Range(-5f, 5f));
		}

		b.transform.eulerAngles = modelSpread;
		
		var direction = b.transform.up;
		b.GetComponent<Rigidbody>().AddForce(direction * speedOfBullet, ForceMode.Impulse);


		StartCoroutine(Reactivate());
	}

		IEnumerator Reactivate()
		{
			yield return new WaitForSeconds(0.01f);
			Trigger.GetComponent<Collider>().enabled = true;
		}
	/// <summary>
	/// Non-coroutine entry point so callers can start Wiggle without yielding on it.
	/// </summary>
	public virtual void CallWiggle(int times, Vector2 height, float speed, Vector2 start) {
		StartCoroutine(Wiggle(times, height, speed, start));	
	}
	/// <summary>
	/// Tilts Base about one axis for times/speed seconds, only while the unit is alive. It sets
	/// Wiggling for the duration, then clears the x and y rotation. The coroutine ends only after
	/// NotMoving holds, so anything yielding on it also waits for the unit to be idle.
	/// </summary>
	public virtual IEnumerator Wiggle(int times, Vector2 height, float speed, Vector2 start) {
		if(Unit.HitPoints>0){

		Wiggling = true;

		Vector2 useAxis = Vector2.zero;
		if(useX && useY){
			switch(Random.Range(0,2)){
			case 0:
				useAxis = Vector2.right;
				break;
			case 1:
				useAxis = Vector2.up;
				break;
			}
		} else if(useX){
			useAxis = Vector2.right;
		} else if(useY){
			useAxis = Vector2.up;
		} else {
			useAxis = Vector2.up;
		}

		
		float time = 0;
		
		// Each unit of times is half a sine period. For example times 2 and speed 4 run for 0.5 s,
		// where sin(time·4π) swings out one way and then the other.
		while (time <= times * (1 / (speed ))) {
			// The result is multiplied by the chosen axis component, so the other axis stays 0.
			// The two-argument Vector3 also sets Base's z rotation to 0 during the loop.
			Base.transform.eulerAngles = new Vector3((Mathf.Sin (time * Mathf.PI * speed) * height.x + start.x) * useAxis.x,
       				(Mathf.Sin (time * Mathf.PI * speed) * height.y + start.y) * useAxis.y);
			
			time+= Time.deltaTime;
			yield return null;
		}

		Wiggling = false;

		Base.transform.eulerAngles = new Vector3 (0, 0, Base.transform.eulerAngles.z);
		yield return new WaitUntil(NotMoving);}
	}

	/// <summary>
	/// Moves the whole transform from start by sin(time·π·speed)·height for times/speed seconds,
	/// then restores start. The three soldier names also trigger a shot, gun smoke and a muzzle
	/// flash before the wait.
	/// </summary>
	public virtual IEnumerator Shake(int times, Vector2 height, float speed, Vector2 start) {

		float time = 0;

		if(Unit.name == "YellowSoldier" || Unit.name == "BlueSoldier" || Unit.name == "RedSoldier")
		{
			shoot = true;

			Instantiate(GunSmoke, GunPos.position, GunPos.rotation);
			StartCoroutine(MuzzleFlash());
		}

		//wait for the auto walk rotation
		yield return new WaitUntil(NotMoving);

		// isMoving makes NotMoving false, so other animations waiting on it hold off until the
		// shake ends.
		this.Unit.isMoving = true;

		//Shake
		while(time <= times * (1 / (speed ))) {
			// The two-argument Vector3 puts z at 0 for the whole shake.
			transform.position = new Vector3(Mathf.Sin(time * Mathf.PI * speed) * height.x + start.x, 
			                                 Mathf.Sin(time * Mathf.PI * speed) * height.y +start.y); 
			
			time+= Time.deltaTime;
			yield return null;
		}

		// Once cleared, a later FastForwardAnimations call no longer deals this attack's damage.
		if (Unit.isAttacking) {
		
			Unit.isAttacking = false;
		}

		transform.position = start;

		this.Unit.isMoving = false;
	}

	/// <summary>
	/// Shows the muzzle object for 1/7.5 s, about 0.133 s.
	/// </summary>
	IEnumerator MuzzleFlash ()
	{
		muzzle.SetActive(true);
		float wait = 7.5f;
		yield return new WaitForSeconds(1/wait);
		muzzle.SetActive(false);
	}

	/// <summary>
	/// Hops the unit from origin to destination along a sine arc in z, moving at speed units per
	/// second. It may share the destination cell with an item, it pulls back any item sitting at
	/// origin, spawns landing effects per level, resets Base and shadow, and then hands control to
	/// the hero's auto-attack or end-of-turn.
	/// </summary>
	public virtual IEnumerator MoveAnimation(Transform unit, Cell destination, Cell origin, float speed, float height, Unit.Direction direction, bool moveToReset = false, MyHero hero = null) {

		// Turns the inspector-scale height into a negative z offset, e.g. 50 becomes -0.5.
		height /= -100;

		//wait for auto walk rotation
		if (CellGrid.Instance.CurrentPlayerNumber.Equals(0)) {
			if(!moveToReset)
			{
			// Facing rotation toward the target runs only for real moves; reset moves skip it but
			// still wait for the grid to be idle.
			yield return StartCoroutine(MoveDirection.Rotate(destination));
			}
				yield return new WaitUntil(CellGrid.Instance.NothingMoving);
			}

		//Switch between the sounds of different heroes
		if((hero != null && !hero.State.Equals(MyHero.States.Jump)) || hero == null)
		{
			Unit _unit = unit.GetComponent<Unit> ();
		switch(unit.name)
		{
			case "Lumberman" : StartCoroutine (AudioManager.PlaySound (_unit.Audio, AudioManager.Instance.HeroMove)); break;
			case "YellowSoldier" : StartCoroutine (AudioManager.PlaySound (_unit.Audio, AudioManager.Instance.EnemyMove)); break;
			case "BlueSoldier" : StartCoroutine (AudioManager.PlaySound (_unit.Audio, AudioManager.Instance.EnemyMove)); break;
			case "OrangeSoldier" : StartCoroutine (AudioManager.PlaySound (_unit.Audio, AudioManager.Instance.EnemyMove)); break;
			case "RedSoldier" : StartCoroutine (AudioManager.PlaySound (_unit.Audio, AudioManager.Instance.EnemyMove)); break;
			default: break;
		}
		}
		// Set before any movement so NotMoving is false, and FastForwardAnimations can snap to
		// Destination.
		this.Unit.isMoving = true;


		RigidbodyConstraints constraints = 0;
		Item tmpItem = CellGrid.Instance.Items.Find (i => i.Cell.OffsetCoord.Equals (destination.OffsetCoord));
		if (!destination.Item.Equals ("None") && tmpItem != null) {
			constraints = tmpItem.DefaultConstraints;
		} 

		Vector3 itemPos = Vector3.zero;
		if (!destination.Item.Equals ("None") && tmpItem != null)
		{
			// The item is shared only when the hero's items are maxed or the mover belongs to
			// player 1, and only for a living unit; otherwise the unit goes to the cell centre.
			if((hero != null && hero.ItemMaxed()) || Unit.PlayerNumber == 1)
			{
				if(Unit.HitPoints > 0)
				{
					CellGrid.Instance.Items.Find (i => i.Cell.OffsetCoord.Equals (destination.OffsetCoord)).prePos =
						CellGrid.Instance.Items.Find (i => i.Cell.OffsetCoord.Equals (destination.OffsetCoord)).transform.position;

				// The unit's target moves a quarter cell along the move direction and the item's
				// offset is the opposite quarter cell, so both fit in the cell. The item's
				// rigidbody is frozen on the axis of travel: Y for up/down, X for left/right.
				switch (direction) {
				case Unit.Direction.up:
					Destination = destination.transform.position + new Vector3 (0, CellGrid.Instance.heightCell / 4);
					constraints = CellGrid.Instance.Items.Find (i => i.Cell.Equals(destination)).DefaultConstraints | RigidbodyConstraints.FreezePositionY;
					itemPos = new Vector3 (0, -CellGrid.Instance.heightCell / 4);
					break;
				case Unit.Direction.down:
					Destination = destination.transform.position + new Vector3 (0, -CellGrid.Instance.heightCell / 4);
					constraints = CellGrid.Instance.Items.Find (i => i.Cell.Equals(destination)).DefaultConstraints | RigidbodyConstraints.FreezePositionY;
					itemPos = new Vector3 (0, CellGrid.Instance.heightCell / 4);
					break;
				case Unit.Direction.left:
					Destination = destination.transform.position + new Vector3 (-CellGrid.Instance.widthCell / 4, 0);
					constraints = CellGrid.Instance.Items.Find (i => i.Cell.Equals(destination)).DefaultConstraints | RigidbodyConstraints.FreezePositionX;
					itemPos = new Vector3 (CellGrid.Instance.widthCell / 4, 0);
					break;
				case Unit.Direction.right:
					Destination = destination.transform.position + new Vector3 (CellGrid.Instance.widthCell / 4, 0);
					constraints = CellGrid.Instance.Items.Find (i => i.Cell.Equals(destination)).DefaultConstraints | RigidbodyConstraints.FreezePositionX;
					itemPos = new Vector3 (-CellGrid.Instance.widthCell / 4, 0);
					break;
				}

				CellGrid.Instance.Items.Find (i => i.Cell.Equals(destination)).GetComponent<BoxCollider>().enabled = true;
				// postPos first holds the relative offset; after the hop it is replaced by the
				// item's absolute position.
				CellGrid.Instance.Items.Find (i => i.Cell.OffsetCoord.Equals (destination.OffsetCoord)).postPos = itemPos;
				}
				else
					Destination = destination.transform.position;
			} 
			else
				Destination = destination.transform.position;
		} 
		else
			Destination = destination.transform.position;
		
		if (!destination.Item.Equals ("None") && tmpItem != null)
		{
				CellGrid.Instance.Items.Find (i => i.Cell.Equals(destination)).GetComponent<Rigidbody> ().constraints = constraints;
		}


		// Measured once; each frame's progress is this minus the remaining distance.
		float totalDistance = Vector2.Distance (unit.position, Destination);
		bool wiggled = false;

		Item tmpItemOr = CellGrid.Instance.Items.Find (i => i.Cell.OffsetCoord.Equals (origin.OffsetCoord));
		// Exact equality ends the loop because MoveTowards returns the target itself once the
		// remaining distance fits within one step.
		while(new Vector2(transform.position.x, transform.position.y) != new Vector2(Destination.x, Destination.y)) {
			float distance = totalDistance - Vector2.Distance(unit.position, Destination);
			// Arc peaks halfway. With total 2, progress 1 and height -0.5, z = sin(π/2)·-0.5 =
			// -0.5.
			float z = Mathf.Sin (distance / totalDistance * Mathf.PI) * height;

			// While the hop runs, an item at origin has its collider off, default constraints
			// restored, and drifts back to the origin cell centre at the same speed.
			if (!origin.Item.Equals ("None") && tmpItemOr != null)
			{
				tmpItemOr.GetComponent<BoxCollider>().enabled = false;
				tmpItemOr.GetComponent<Rigidbody>().constraints = tmpItemOr.DefaultConstraints;
				tmpItemOr.transform.position = Vector2.MoveTowards(tmpItemOr.transform.position, origin.transform.position, Time.deltaTime * speed);
				
			}

			Transform Base = unit.transform.Find("Base");
			

			Base.position = new Vector3(unit.position.x, unit.position.y, z);

			Transform shadow = unit.transform.Find("Shadow");
			// Shadow scales with 1 + 2z. Since z is negative in the air, it shrinks; at z = -0.5
			// its scale is 0.
			shadow.transform.localScale = new Vector2 (1 + z * 2, 1 + z * 2);

			unit.position = Vector2.MoveTowards (unit.position, new Vector2 (Destination.x, Destination.y), Time.deltaTime * speed);
			
			// Progress starts at 0, so this already holds on the first frame and the single wiggle
			// starts as the hop begins.
			if(distance <= totalDistance / 4 && wiggled == false) {
				wiggled = true;
				float wiggleHeight = UnityEngine.Random.Range(MinWiggle, MaxWiggle);
				CallWiggle(2, new Vector2(wiggleHeight, wiggleHeight), WiggleSpeed, Vector2.zero);
			}
			yield return 0;

		}



		// Velocity is zeroed and the item fully frozen before it is placed, so it lands exactly at
		// destination plus its offset.
		if (!destination.Item.Equals ("None") && tmpItem != null)
		{
			tmpItem.GetComponent<Rigidbody>().isKinematic = true;
			tmpItem.GetComponent<Rigidbody>().velocity = Vector3.zero;
			tmpItem.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
			tmpItem.GetComponent<Rigidbody>().isKinematic = false;

			tmpItem.transform.position = destination.transform.position + itemPos;
			tmpItem.postPos = tmpItem.transform.position;
		}

		// Landing particles are chosen by loaded level name; a level matching none of these names
		// spawns none.
		if (Application.loadedLevelName == "Main0" || Application.loadedLevelName == "Quick0"
		    || Application.loadedLevelName == "Tutorial" || Application.loadedLevelName == "Tutorial1"
		    || Application.loadedLevelName == "Tutorial2" || Application.loadedLevelName == "Tutorial3") {
			ParticleSystem tmp = Instantiate(SmallJumpPrefab0).GetComponent<ParticleSystem>();
			tmp.transform.position = transform.position;
		}
		if (Application.loadedLevelName == "Main1" || Application.loadedLevelName == "Quick1") {
			ParticleSystem tmp = Instantiate(SmallJumpPrefab1).GetComponent<ParticleSystem>();
			tmp.transform.position = transform.position;
		}
		if (Application.loadedLevelName == "Main2" || Application.loadedLevelName == "Quick2") {
			ParticleSystem tmp = Instantiate(SmallJumpPrefab2).GetComponent<ParticleSystem>();
			tmp.transform.position = transform.position;
		}
		if (Application.loadedLevelName == "Main3" || Application.loadedLevelName == "Quick3") {
			ParticleSystem tmp = Instantiate(SmallJumpPrefab3).GetComponent<ParticleSystem>();
			tmp.transform.position = transform.position;
		}
		if (Application.loadedLevelName == "Main4" || Application.loadedLevelName == "Quick4") {
			ParticleSystem tmp = Instantiate(SmallJumpPrefab4).GetComponent<ParticleSystem>();
			tmp.transform.position = transform.position;
		}
		if (Application.loadedLevelName == "Main5" || Application.loadedLevelName == "Quick5") {
			ParticleSystem tmp = Instantiate(SmallJumpPrefab5).GetComponent<ParticleSystem>();
			tmp.transform.position = transform.position;
		}


		// Exact float comparison holds when the caller passed BigJumpHeight, since both sides are
		// divided by -100 the same way.
		if (height.Equals ((BigJumpHeight / -100))) 
		{
			if (Application.loadedLevelName == "Main0" || Application.loadedLevelName == "Quick0"
			    || Application.loadedLevelName == "Tutorial" || Application.loadedLevelName == "Tutorial1"
			    || Application.loadedLevelName == "Tutorial2" || Application.loadedLevelName == "Tutorial3") {
				ParticleSystem tmp = Instantiate(BigJumpPrefab0).GetComponent<ParticleSystem>();
				tmp.transform.position = transform.position;
			}
			if (Application.loadedLevelName == "Main1" || Application.loadedLevelName == "Quick1") {
				ParticleSystem tmp = Instantiate(BigJumpPrefab1).GetComponent<ParticleSystem>();
				tmp.transform.position = transform.position;
			}
			if (Application.loadedLevelName == "Main2" || Application.loadedLevelName == "Quick2") {
				ParticleSystem tmp = Instantiate(BigJumpPrefab2).GetComponent<ParticleSystem>();
				tmp.transform.position = transform.position;
			}
			if (Application.loadedLevelName == "Main3" || Application.loadedLevelName == "Quick3") {
				ParticleSystem tmp = Instantiate(BigJumpPrefab3).GetComponent<ParticleSystem>();
				tmp.transform.position = transform.position;
			}
			if (Application.loadedLevelName == "Main4" || Application.loadedLevelName == "Quick4") {
				ParticleSystem tmp = Instantiate(BigJumpPrefab4).GetComponent<ParticleSystem>();
				tmp.transform.position = transform.position;
			}
			if (Application.loadedLevelName == "Main5" || Application.loadedLevelName == "Quick5") {
				ParticleSystem tmp = Instantiate(BigJumpPrefab5).GetComponent<ParticleSystem>();
				tmp.transform.position = transform.position;
			}

			StartCoroutine (AudioManager.PlaySound (hero.Audio, AudioManager.Instance.BigLand));
		}

		// Snaps to Destination with z 0, then clears Base's offset, the shadow scale and Base
		// rotation; WalkDirection keeps only its z heading.
		unit.position = new Vector3(Destination.x, Destination.y);
		Transform Base2 = unit.transform.Find("Base");


		Vector3 pos = transform.localPosition;
		pos = new Vector3(0, 0, 0);
		Base2.transform.localPosition = pos;

		Transform shadow2 = unit.transform.Find("Shadow");
		shadow2.transform.localScale = new Vector2 (1, 1);

		Base.transform.eulerAngles = Vector3.zero;
		Base.GetComponentInChildren<WalkDirection>().transform.eulerAngles = new Vector3(0, 0, Base.GetComponentInChildren<WalkDirection>().transform.eulerAngles.z);

		if (hero != null && !moveToReset) {
			if(!hero.levelCleared) // the auto-attack moves also call this function. We have to make sure that we do not end the turn now.
				hero.CallAutoAttack();
			else
			{
				hero.CellGridEndTurn();
				hero.CellPre.IsTaken = false;
			}
		}

		this.Unit.isMoving = false;

	}

	/// <summary>
	/// Forces any running attack, move, rotation or wiggle to its end state. It returns true when
	/// an attack, move or wiggle was cut short. A pending rotation sets the result to false, and
	/// only a wiggle checked after it can turn it true again. The local played shadows the field,
	/// which is set through Played in step with it.
	/// </summary>
	public virtual bool FastForwardAnimations() {
		bool played = false;
	
		if (GetComponent<Unit> ().isAttacking) {
			Played = true;
			
			// Damage goes to CellGrid.Instance.Hero at once instead of waiting for the attack
			// shake.
			GetComponent<Unit> ().CallDealDamage (CellGrid.Instance.Hero);
			GetComponent<Unit> ().isAttacking = false;
			played = true;
		}

		if (GetComponent<Unit> ().isMoving) {
			Played = true;
			
			// Places the unit at Destination with z 0, matching MoveAnimation's final snap.
			this.GetComponent<Unit> ().transform.position = new Vector3 (Destination.x, Destination.y, 0);
	
			Base.transform.eulerAngles = Vector3.zero;
			Base.GetComponentInChildren<WalkDirection>().transform.eulerAngles = new Vector3(0, 0, Base.GetComponentInChildren<WalkDirection>().transform.eulerAngles.z);
			this.GetComponent<Unit> ().isMoving = false;
			played = true;
		}
		if (MoveDirection.Rotating) {
			Played = false;

			// Rotation jumps straight to WalkDirection's EndAngle.
			Base.GetComponentInChildren<WalkDirection> ().transform.eulerAngles = new Vector3 (0, 0, Base.GetComponentInChildren<WalkDirection> ().EndAngle);

			MoveDirection.Rotating = false;
			played = false;
		}

		if (Wiggling) {
			Played = true;
			
			Base.transform.eulerAngles = new Vector3 (0, 0, Base.transform.eulerAngles.z);
	
			Wiggling = false;
			played = true;
		}

		return played;
	}

	/// <summary>
	/// Hops Base in place for times/speed seconds. Its z is sin(time·π·speed)·height + startZ, and
	/// the shadow scales by 1 + 3z. For example height 10 becomes -0.1; with speed 2 and times 1
	/// the hop lasts 0.5 s and peaks at 0.25 s, where z is -0.1 from a start of 0 and the shadow
	/// scale is 0.7.
	/// </summary>
	public virtual IEnumerator Jump(Transform target, int times, float height, float speed) {
		this.Unit.isMoving = true;

		height /= -100;

		float time = 0;

		float startZ = target.position.z;
		
		while(time <= times * (1 / (speed ))) {
			float z = Mathf.Sin(time * Mathf.PI * speed) * height + startZ;
			Base.transform.position = new Vector3(transform.position.x, transform.position.y, z); 
			time+= Time.deltaTime;

			Transform shadow = transform.Find("Shadow");
			shadow.transform.localScale = new Vector2 (1 + z * 3, 1 + z * 3);

			yield return null;
		}

		// After the loop, the landing sound, particles and a z reset run, then the transform snaps
		// to target's x and y with z 0.
		StartCoroutine (AudioManager.PlaySound (target.GetComponent<Unit>().Audio, AudioManager.Instance.Land));

		Base.transform.position = new Vector3 (transform.position.x, transform.position.y, 0);

		if (Application.loadedLevelName == "Main0" || Application.loadedLevelName == "Quick0"
		    || Application.loadedLevelName == "Tutorial" || Application.loadedLevelName == "Tutorial1"
		    || Application.loadedLevelName == "Tutorial2" || Application.loadedLevelName == "Tutorial3") {
			ParticleSystem tmp = Instantiate(SmallJumpPrefab0).GetComponent<ParticleSystem>();
			tmp.transform.position = transform.position;
		}
		if (Application.loadedLevelName == "Main1" || Application.loadedLevelName == "Quick1") {
			ParticleSystem tmp = Instantiate(SmallJumpPrefab1).GetComponent<ParticleSystem>();
			tmp.transform.position = transform.position;
		}
		if (Application.loadedLevelName == "Main2" || Application.loadedLevelName == "Quick2") {
			ParticleSystem tmp = Instantiate(SmallJumpPrefab2).GetComponent<ParticleSystem>();
			tmp.transform.position = transform.position;
		}
		if (Application.loadedLevelName == "Main3" || Application.loadedLevelName == "Quick3") {
			ParticleSystem tmp = Instantiate(SmallJumpPrefab3).GetComponent<ParticleSystem>();
			tmp.transform.position = transform.position;
		}
		if (Application.loadedLevelName == "Main4" || Application.loadedLevelName == "Quick4") {
			ParticleSystem tmp = Instantiate(SmallJumpPrefab4).GetComponent<ParticleSystem>();
			tmp.transform.position = transform.position;
		}
		if (Application.loadedLevelName == "Main5" || Application.loadedLevelName == "Quick5") {
			ParticleSystem tmp = Instantiate(SmallJumpPrefab5).GetComponent<ParticleSystem>();
			tmp.transform.position = transform.position;
		}


		if (Unit.isAttacking) {
			Unit.isAttacking = false;
		}
		transform.position = target.position;
		transform.position = new Vector3 (transform.position.x, transform.position.y, 0);


		this.Unit.isMoving = false;


	}

	//change scale
	public IEnumerator Grow(Transform target, Vector2 height, float speed, Vector2 start, SpriteRenderer sprite, float alphaHeight, float startAlpha, bool destroySpriteAfter) {
		// Quarter sine: time·speed·π/2 runs from 0 to π/2 over 1/speed seconds, so the scale grows
		// from start to start + height without returning.
		float time = 0;
		while(time <= 1 * (1 / (speed ))) {
			target.localScale = new Vector3 (Mathf.Sin(time * speed * Mathf.PI / 2) * height.x + start.x, 
			                                 Mathf.Sin(time * speed * Mathf.PI / 2) * height.y + start.y);
			// sin(x + π) is -sin(x), so alpha falls from startAlpha toward startAlpha -
			// alphaHeight. For example 1 and 1 fade to 0.
			sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, Mathf.Sin (time * speed * Mathf.PI / 2 + Mathf.PI) * alphaHeight + startAlpha);
			
			time+= Time.deltaTime;
			yield return null;
		}

		// The sprite is either destroyed or has its alpha restored, and the target's scale always
		// returns to start.
		if(destroySpriteAfter)
			Destroy(sprite.gameObject);
		else
			sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, startAlpha);

		target.localScale = start;
	}

	/// <summary>
	/// dir is the unit vector toward target. Shake with times 1 is half a sine, a lunge out and
	/// back along dir; with recoil it is along -dir. Both start from the current position.
	/// </summary>
	public virtual void CallAttackAnimation(Transform target, bool recoil) {
		Vector3 vec = target.transform.position - transform.position;
		Vector3 dir = vec / vec.magnitude;
		
		if(recoil == true) {
			StartCoroutine(Shake(1, new Vector2(-AttackShakeHeight * dir.x, -AttackShakeHeight * dir.y), AttackShakeSpeed, transform.position));
		}
		else {
			StartCoroutine(Shake(1, new Vector2(AttackShakeHeight * dir.x, AttackShakeHeight * dir.y), AttackShakeSpeed, transform.position));
		}
	}

	/// <summary>
	/// Same half-sine shake, but away from the attacker.
	/// </summary>
	public virtual void CallDefendAnimation(Transform attacker) {
		Vector3 vec = transform.position - attacker.transform.position;
		Vector3 dir = vec / vec.magnitude;
		
		StartCoroutine(Shake(1, new Vector2(AttackShakeHeight * dir.x, AttackShakeHeight * dir.y), AttackShakeSpeed, transform.position));
	}

	public void CallShake(int times, Vector2 height, float speed, Vector2 start) {
		StartCoroutine(Shake(times, height, speed, start));	
	}
	
	public void CallHit(int times, float speed, Vector2 start) {
		float rand = UnityEngine.Random.Range(0f, 1f);
		// Draws a height between the two limits whichever way round they are set.
		float height = HitShakeHeightMin < HitShakeHeightMax ? UnityEngine.Random.Range(HitShakeHeightMin, HitShakeHeightMax) : UnityEngine.Random.Range(HitShakeHeightMax, HitShakeHeightMin);
		
		// A 50/50 pick: vertical true rotates about the x axis in HitAnimation, false about y.
		bool vertical = (rand > 0.5f);
		
		StartCoroutine(HitAnimation(times, height,  speed, start, vertical));	
	}

	/// <summary>
	/// Starts a random-height jump and a wiggle at once, then finishes after one frame without
	/// waiting for either.
	/// </summary>
	public IEnumerator RandomJump() {
		float tmp = UnityEngine.Random.Range(AbilityJumpShakeHeightMin, AbilityJumpShakeHeightMax);
		CallJump (transform, 1, tmp, AbilityShakeSpeed);
		
		
		float height = UnityEngine.Random.Range(MinWiggle, MaxWiggle);
		StartCoroutine(Wiggle(2, new Vector2(height, height), WiggleSpeed, Vector2.zero));
		
		
		yield return null;
	}

	public void CallRandomJump() {
		StartCoroutine(RandomJump());
	}

	/// <summary>
	/// Dead units skip the jump.
	/// </summary>
	public void CallJump(Transform target, int times, float height, float speed) {
		if(Unit.HitPoints>0){
		StartCoroutine(Jump(target, times, height, speed));
	}}
	
	/// <summary>
	/// Predicate for WaitUntil: true only when no rotation, move or wiggle is running.
	/// </summary>
	public bool NotMoving() {
		return !MoveDirection.Rotating && !Unit.isMoving && !Wiggling;
	}
	/// <summary>
	/// Tilts the whole transform by sin(time·π·speed)·height degrees for times/speed seconds,
	/// holding isMoving meanwhile, then zeroes its rotation.
	/// </summary>
	public IEnumerator HitAnimation(int times, float height, float speed, Vector2 start, bool vertical) {
		this.Unit.isMoving = true;

		float time = 0;
		
		while(time <= times * (1 / (speed ))) {
			Vector3 target = vertical ? new Vector3(Mathf.Sin(time * Mathf.PI * speed) * height, 0, 0) : new Vector3 (0, Mathf.Sin(time * Mathf.PI * speed) * height, 0); 
			transform.eulerAngles = target;
			
			time+= Time.deltaTime;
			yield return null;
		}
		
		if (Unit.isMoving) {
			Unit.isMoving = false;
		}
		transform.eulerAngles = Vector2.zero;
	}

	
}
