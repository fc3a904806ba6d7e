/*
 * Turns this object a quarter-turn and carries one grid piece with it, driven by a per-frame state
 * machine in Update. Activate looks for a piece at PointGizmo; if one is there, the pointer line
 * extends to it, the piece is parented and turned, then dropped on the target grid cell, and the
 * pointer retracts. Red turns by -90 degrees and green by +90. Each finished or skipped step sends
 * StartSeq to the Main Camera, and the shared Var.collision flag pauses any turn in progress.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Rotator: MonoBehaviour {
    
    		/// <summary>
    		/// Layer masks passed to Physics2D.OverlapPoint: grid finds board cells and obj finds
    		/// movable pieces.
    		/// </summary>
    		private int grid = 256;
 		private int obj = 512;
 
    	public Transform PointerStart;
    	public Transform PointerFinish;
    	public Transform PointGizmo;
    	public Transform RightGizmo;
    	public Transform LeftGizmo;
    	public Transform Select;
    	public Transform Error;
    	public Transform Standby;
    	public Transform Order;
    	public int orderCounter;
    	public Transform red_sprite;
    	public Transform green_sprite;
 
    	private LineRenderer lineRenderer;

    	public bool activate;
    	public bool pointerMove;
    	public bool pointerMoveBack;
    	public bool rotate;
    	public bool red;
    	public bool green;
    	public bool switchOff;
    
    	/// <summary>
    	/// Angle at the start of the current turn; rot is interpolated from it toward currentAngle
    	/// -90 or +90.
    	/// </summary>
    	public float cellCurrentAngle;
    	public float currentAngle;
    	/// <summary>
    	/// Turn progress from 0 to 1. Timer is a separate delay counter that each phase resets
    	/// before reuse.
    	/// </summary>
    	public float time;
    	public float rot;
    
    	public Collider2D gridCell, cell, cellPos;
    	public int posX;
		public int posY;
		
	
	public GameObject[] Objects;
    	public bool sets;
    	public float timer;



 	/// <summary>
 	/// Picks this rotator's order number from the OrderVar numbers of all "Obj" objects, with the
 	/// object count added as a candidate. It first takes the first missing number, for example
 	/// [1,3,3,4] gives 2. Failing that, it takes one above the highest duplicate, for example
 	/// [1,2,3,3] gives 4. Otherwise the count is kept.
 	/// </summary>
 	public void DropCount () {
    	Objects = GameObject.FindGameObjectsWithTag ("Obj");
   		orderCounter = Objects.Length;
    		
    		var orders = new List<int>();
    		var found = 0;
    		foreach (var obj in Objects) {
        		  orders.Add (obj.GetComponent<OrderVar> ().orderCounter);
   		 }
        		  // Adding the count as a candidate makes a gap or duplicate at the top of the
        		  // range detectable.
        		  orders.Add (orderCounter);
        	
        		  orders.Sort ();
        		  
        	for (var i = 0; i < orders.Count - 1; i++)
            		if (found == 0) {
                		var ordA = orders[i];
                		var ordB = orders[i + 1];
                	if (ordB - ordA > 1) {
                	    orderCounter = ordA + 1;
                	    found = 1;
                	}
       		 }
       		 
       		// The loop stops at j > 1, so a duplicate at indices 0 and 1 is never found here.
       		for (var j = orders.Count - 1; j > 1; j--)
            		if (found == 0) {
                		var ordC = orders[j - 1];
                		var ordD = orders[j];
                	if (ordD - ordC == 0) {
                	    orderCounter = ordC + 1;
                	    found = 1;
                	}
            		}       		 

		Order.GetComponent<TextMesh>().text = string.Empty+orderCounter;
    	SendMessage ("OrderCount", orderCounter);
	      }
	      
	      
	      
	      
	public void Start() {
		// The cell under this rotator is tagged "UsedCell" so it counts as occupied; this throws
		// if no grid collider is under it.
		gridCell = Physics2D.OverlapPoint(gameObject.transform.position, grid);
		gridCell.tag = "UsedCell";
		 currentAngle = transform.rotation.eulerAngles.z;
		 lineRenderer = GetComponent<LineRenderer>();
		lineRenderer.enabled = false;
    }
    
	/// <summary>
	/// Runs after Update has moved the pointers, so the line matches their positions in the same
	/// frame.
	/// </summary>
	public void LateUpdate() {
	      lineRenderer.SetPosition(0, PointerStart.transform.position);
	      lineRenderer.SetPosition(1, PointerFinish.transform.position);
        }

	/// <summary>
	/// Phases run in order pointerMove, then rotate, then pointerMoveBack, each one setting the
	/// next flag on completion.
	/// </summary>
	public void Update() {
		if (!switchOff) {
			if (pointerMove == true) {
				PointerFinish.position = Vector2.MoveTowards (PointerFinish.position, new Vector2(this.PointGizmo.position.x, this.PointGizmo.position.y), Time.smoothDeltaTime*Var.speed);
			// MoveTowards lands exactly on the target, so exact equality marks arrival. Parenting
			// the piece makes it turn with this object.
			if (PointerFinish.position == (Vector3) new Vector2(this.PointGizmo.position.x, this.PointGizmo.position.y)) {
				cell.transform.parent = gameObject.transform;
				pointerMove = false;
				rotate = true;
				GameObject.Find("Audio").SendMessage("ModSoundPlay",2);
			}
			}
			// Waits just over 0.1 s after the turn before retracting. When retraction ends, the
			// pointers are hidden and the sequence continues.
			if (pointerMoveBack == true) {
				timer += Time.deltaTime;
				if (timer > 0.1f) {
					PointerFinish.position = Vector2.MoveTowards (PointerFinish.position, new Vector2 (PointerStart.position.x, PointerStart.position.y), Time.smoothDeltaTime * Var.speed); }
				if (PointerFinish.position == (Vector3) new Vector2 (PointerStart.position.x, PointerStart.position.y)) {
					lineRenderer.enabled = false;
					pointerMoveBack = false;
					PointerStart.gameObject.SetActive(false);
					PointerFinish.gameObject.SetActive(false);
					activate = false;
				GameObject.Find ("Main Camera").SendMessage ("StartSeq");
				}
			}
			// While Var.collision is set, neither timer nor time advances, so the turn freezes
			// where it is.
			if (rotate == true && red == true && !Var.collision) {
				timer += Time.deltaTime;
				if (timer > 0.05f) {
					if (time < 1)
						time += Time.deltaTime * Var.speed;
					// Clamping guarantees that time reaches exactly 1, which the completion check
					// relies on.
					time = Mathf.Clamp01 (time);
					rot = Mathf.LerpAngle (currentAngle, currentAngle - 90, time);
					transform.rotation = Quaternion.Euler (0, 0, rot);
					// At completion the piece is unparented, given scale 1, and moved to the
					// cellPos cell. "Unit" pieces are sent Collect.
					if (time == 1) {
						if (cell != null) {
							cell.transform.parent = null;
							if (cell.tag == "Unit")
								cell.SendMessage("Collect");
							cell.transform.localScale = new Vector3 (1, 1, 1);
							cell.transform.position = cellPos.transform.position;
							cellCurrentAngle = cell.transform.rotation.eulerAngles.z;
							// Snaps the angle to an exact right angle when the rounded value
							// matches, for example 89.7 rounds to 90 and becomes 90. Values that
							// round to other numbers are left as they are.
							if (Mathf.Approximately (Mathf.Round (cellCurrentAngle), 0))
								cell.transform.rotation = Quaternion.Euler (0, 0, 0);
							if (Mathf.Approximately (Mathf.Round (cellCurrentAngle), 90))
								cell.transform.rotation = Quaternion.Euler (0, 0, 90);
							if (Mathf.Approximately (Mathf.Round (cellCurrentAngle), 180))
								cell.transform.rotation = Quaternion.Euler (0, 0, 180);
							if (Mathf.Approximately (Mathf.Round (cellCurrentAngle), 270))
								cell.transform.rotation = Quaternion.Euler (0, 0, 270);
							cell = null;
						}
						time = 0;
						// The angle is re-read after the turn so the next turn starts from the
						// snapped value.
						currentAngle = transform.rotation.eulerAngles.z;
						if (Mathf.Approximately (Mathf.Round (currentAngle), 0))
							transform.rotation = Quaternion.Euler (0, 0, 0);
						if (Mathf.Approximately (Mathf.Round (currentAngle), 90))
							transform.rotation = Quaternion.Euler (0, 0, 90);
						if (Mathf.Approximately (Mathf.Round (currentAngle), 180))
							transform.rotation = Quaternion.Euler (0, 0, 180);
						if (Mathf.Approximately (Mathf.Round (currentAngle), 270))
							transform.rotation = Quaternion.Euler (0, 0, 270);
						rotate = false;
						pointerMoveBack = true;
						timer = 0;
						GameObject.Find("Audio").SendMessage("ModSoundPlay",3);
					}
				}
			}
			if (rotate == true && green == true && !Var.collision) {
				timer += Time.deltaTime;
				if (timer > 0.05f) {
					if (time < 1)
						time += Time.deltaTime * Var.speed;
					time = Mathf.Clamp01 (time);
					rot = Mathf.LerpAngle (currentAngle, currentAngle + 90, time);
					transform.rotation = Quaternion.Euler (0, 0, rot);
					if (time == 1) {
						if (cell != null) {
							cell.transform.parent = null;
							if (cell.tag == "Unit")
								cell.SendMessage("Collect");
							cell.transform.localScale = new Vector3 (1, 1, 1);
							cell.transform.position = cellPos.transform.position;
							cellCurrentAngle = cell.transform.rotation.eulerAngles.z;
							if (Mathf.Approximately (Mathf.Round (cellCurrentAngle), 0))
								cell.transform.rotation = Quaternion.Euler (0, 0, 0);
							if (Mathf.Approximately (Mathf.Round (cellCurrentAngle), 90))
								cell.transform.rotation = Quaternion.Euler (0, 0, 90);
							if (Mathf.Approximately (Mathf.Round (cellCurrentAngle), 180))
								cell.transform.rotation = Quaternion.Euler (0, 0, 180);
							if (Mathf.Approximately (Mathf.Round (cellCurrentAngle), 270))
								cell.transform.rotation = Quaternion.Euler (0, 0, 270);
							cell = null;
						}
						time = 0;
						currentAngle = transform.rotation.eulerAngles.z;
						if (Mathf.Approximately (Mathf.Round (currentAngle), 0))
							transform.rotation = Quaternion.Euler (0, 0, 0);
						if (Mathf.Approximately (Mathf.Round (currentAngle), 90))
							transform.rotation = Quaternion.Euler (0, 0, 90);
						if (Mathf.Approximately (Mathf.Round (currentAngle), 180))
							transform.rotation = Quaternion.Euler (0, 0, 180);
						if (Mathf.Approximately (Mathf.Round (currentAngle), 270))
							transform.rotation = Quaternion.Euler (0, 0, 270);
						rotate = false;
						pointerMoveBack = true;
						timer = 0;
						GameObject.Find("Audio").SendMessage("ModSoundPlay",3);
					}
				}
			}
		}
		// A switched-off rotator does no work but still clears activate and passes StartSeq on.
		// This is held back while Var.speed is 0.
		if (switchOff == true) {
			if (activate == true && Var.speed != 0) {
				activate = false;
				GameObject.Find ("Main Camera").SendMessage ("StartSeq");
			}
		}
	}
	


	  /// <summary>
	  /// Red takes its drop cell from RightGizmo and green from LeftGizmo. With neither flag set,
	  /// or when switched off, only activate is set.
	  /// </summary>
	  public void Activate () {
	  timer = 0;
	      if (red == true && !switchOff) {
		currentAngle = transform.rotation.eulerAngles.z;
		
		cell = Physics2D.OverlapPoint(new Vector2(this.PointGizmo.position.x, this.PointGizmo.position.y), obj);
		if (cell != null) {
		lineRenderer.enabled = true;
		PointerStart.gameObject.SetActive(true);
		PointerFinish.gameObject.SetActive(true);
		pointerMove = true;
		// cellPos can be null if no grid cell lies under the gizmo, and the completion step reads
		// its position.
		cellPos = Physics2D.OverlapPoint(new Vector2(this.RightGizmo.position.x, this.RightGizmo.position.y), grid);
		     }
		// With no piece to fetch, the pointer phase is skipped and the turn starts at once.
		if (cell == null) rotate = true;
		}

		if (green == true && !switchOff) {
	        currentAngle = transform.rotation.eulerAngles.z;
		
		cell = Physics2D.OverlapPoint(new Vector2(this.PointGizmo.position.x, this.PointGizmo.position.y), obj);
		if (cell != null) {
		lineRenderer.enabled = true;
		PointerStart.gameObject.SetActive(true);
		PointerFinish.gameObject.SetActive(true);
		pointerMove = true;
		cellPos = Physics2D.OverlapPoint(new Vector2(this.LeftGizmo.position.x, this.LeftGizmo.position.y), grid);
		    }
                if (cell == null)  rotate = true;
		}
		
		// Set in every case so Update, or the switched-off branch, later reports completion
		// through StartSeq.
		activate = true;
		
	}



	public void SetRed () {
		red = true;
		green = false;
		red_sprite.gameObject.SetActive(true);
		green_sprite.gameObject.SetActive(false);
	   }
	   
	public void SetGreen () {
		red = false;
		green = true;
		red_sprite.gameObject.SetActive(false);
		green_sprite.gameObject.SetActive(true);
	    }
	 
	 public void SetOrder (int ord) {
    	orderCounter = ord;
    	Order.GetComponent<TextMesh>().text = string.Empty+orderCounter;
    	SendMessage ("OrderCount", orderCounter);
    }      
	      
	      
	      
	      
	public void SelectOn () {
		Select.gameObject.SetActive (true);
    }
    
    public void SelectOff () {
	Select.gameObject.SetActive (false); }	

    public void ErrorOn () {
	Error.gameObject.SetActive (true); }	

    public void ErrorOff() {
	Error.gameObject.SetActive (false);}	

	//RP functions to change Rotator color (red or green arrows)
		

	public void RP () {
		// Sets allows only one branch to run. Without it, SetGreen would make green true and the
		// second branch would switch back to red.
		sets = true;
		if (red == true && sets == true) 
		{
			sets = false;
			SetGreen ();
		}   
		
		if (green == true && sets == true) {
			sets = false;
			SetRed ();
		}       
	}
	
	/// <summary>
	/// Switching off clears activate so a pending completion is not forwarded. Switching back on
	/// leaves it as it is.
	/// </summary>
	public void Switch () {
		if (!switchOff) {
			activate = false;
			switchOff = true;
			Standby.gameObject.SetActive (true);
		} else if (switchOff == true) {
			switchOff = false;
			Standby.gameObject.SetActive (false);
		}
	}



	/// <summary>
	/// Touching a tagged object sets the global Var.collision flag, which halts rotation in every
	/// rotator checking it, and shows the error marker.
	/// </summary>
	public void OnTriggerEnter2D(Collider2D coll) {
		if (coll.tag == "Obj" || coll.tag == "Block" || coll.tag == "Unit") {
			MonoBehaviour.print("Collision!!!");
			Var.collision = true;
			ErrorOn ();
		}
	}
}
