/*
 * Builds a tapering brick tower on top of this object's collider, with windows, a roof,
 * battlements, a cannon and a flag. STower sizes bricks from brickSize and lays courses of four
 * walls, shrinking each course by coneShape. Every brick starts kinematic and asleep. Update wakes
 * them all when a sphere cast above the tower hits layer 9, and freezes them again activeTime
 * seconds later.
 */
using UnityEngine;

public class Tower : MonoBehaviour {
	public GameObject sampleBrick;
	public GameObject Cannon;
	public GameObject PlayerCannonToTarget;
	public GameObject FlagPrefab; 
	GameObject cannonInstance;
	public Transform parentObject;	
	
	bool isActive = false;
	public float towerHeight = 15;
	public float coneShape = 0.99f;
	public float brickSize = 0.5f;
	public int toothCount = 11;
	float lastBulletSeenTime = -1;
	public float activeTime = 30;
	
	float bh, ba, bb;
	float h;
	float f = 1f;
	float c = .97f;
	int windowLevelCount;
	int[] winLevels;
	// Use this for initialization
	void Start () {
		if(!parentObject) {
			parentObject = new GameObject(name + " Bricks").transform;
		}
		Vector3 pos = transform.position;
		// Raises the base by the collider's half-height and uses the smaller horizontal extent as
		// the tower width.
		pos.y += GetComponent<Collider>().bounds.extents.y;
		STower(pos, towerHeight, Mathf.Min(GetComponent<Collider>().bounds.extents.x*2, GetComponent<Collider>().bounds.extents.z*2));
	}
	
	GameObject GetBrick(float mass) {
		GameObject obj = Object.Instantiate(sampleBrick);
		if(parentObject) {
			obj.transform.parent = parentObject;
		}
		// Mass multiplies the sample brick's mass, so teeth built at 0.5 weigh half a wall brick.
		obj.GetComponent<Rigidbody>().mass *= mass;
		obj.GetComponent<Rigidbody>().isKinematic = true;
		obj.GetComponent<Rigidbody>().Sleep();
		obj.GetComponent<Rigidbody>().inertiaTensor = new Vector3(300,300,300);
		return obj;
	}
	
	void Update () {
		if(isActive) {
			// lastBulletSeenTime is set only on activation, so the bricks freeze again activeTime
			// seconds after that hit (30 s by default).
			if(Time.time > lastBulletSeenTime + activeTime) {
				Rigidbody[] rbs =  parentObject.GetComponentsInChildren<Rigidbody>();
				foreach (Rigidbody rb in rbs) {
					rb.isKinematic = true;
					rb.Sleep();
				}
				isActive = false; 
			}
		} else {
			RaycastHit HActivateInfo;
			if(Physics.SphereCast(transform.position, towerHeight*2, Vector3.up, out HActivateInfo, towerHeight*2, 1<<9)) {
				Rigidbody[] rbs =  parentObject.GetComponentsInChildren<Rigidbody>();
				foreach (Rigidbody rb in rbs) {
					rb.isKinematic = false;
					rb.WakeUp();
				}
				isActive = true;
				lastBulletSeenTime = Time.time;
			}
		}
	}
	
	public void STower(Vector3 pos, float Height, float Width) {
		bh = brickSize;
		ba = brickSize*2;
		bb = brickSize;
		
		// With brickSize 0.5, bh is 0.5, ba is 1 and bb is 0.5. Height 15 gives 30 courses. A
		// width of 6 gives (6-0.5)/1 = 5 bricks per wall, and Width is trimmed to 5.5.
		int towerHeigthBlockCount = (int)(Height/bh);
		int towerWidthBlockCount = (int)((Width - bb)/ba);
		Width = towerWidthBlockCount*ba + bb;
		windowLevelCount = towerHeigthBlockCount/4;
		winLevels = new int[windowLevelCount];
		for(int i = 0; i < windowLevelCount; ++i) {
			// With bh 0.5 this yields 10, 18, 26 and so on. isWindow also matches the course
			// below, so windows span courses 9–10, 17–18 and 25–26 of the 28 built.
			winLevels[i] = (int)(2f+(i+1)*4f/bh);
		}
		h = bh/2;
		GameObject obj;
		
		// Each course lays the front, right, back and left walls. Even courses shift the front and
		// right walls by bb, and odd courses shift the back and left walls, which staggers the
		// joints.
		for(int i = 0; i < (towerHeigthBlockCount-2); ++i) {
			for(int j = 0; j < towerWidthBlockCount; ++j) {
				obj = GetBrick(1f);
				obj.transform.localScale = new Vector3(ba*f, bh*f, bb*f);
				obj.transform.position = pos + new Vector3(-Width/2 + ba/2  + j*ba,h,Width/2 - bb/2);
				if(even(i)) {
					obj.transform.position += new Vector3(bb, 0, 0);
				}
							
				// A window brick is halved in length and slid ba/4 toward one end, leaving a gap
				// beside it.
				if(isWindow(i, j, towerWidthBlockCount)) {
					obj.transform.localScale = new Vector3(ba/2*f, bh*f, bb*f);
					if(even(i)) {
						obj.transform.position += new Vector3(ba/4, 0, 0);
					} else {
						obj.transform.position += new Vector3(-ba/4, 0, 0);
					}
				}
			}
			for(int j = 0; j < towerWidthBlockCount; ++j) {
				obj = GetBrick(1f);
				obj.transform.localScale = new Vector3(bb*f, bh*f, ba*f);
				obj.transform.position = pos + new Vector3(Width/2 -bb/2, h, Width/2 - ba/2 - j*ba);
				if(even(i)) {
					obj.transform.position += new Vector3(0,0, -bb);
				}
				if(isWindow(i, j, towerWidthBlockCount)) {
					obj.transform.localScale = new Vector3(bb*f, bh*f, ba/2*f);
					if(even(i)) {
						obj.transform.position += new Vector3(0,0,-ba/4);
					} else {
						obj.transform.position += new Vector3(0,0,ba/4);
					}
				}
			}
			for(int j = 0; j < towerWidthBlockCount; ++j) {
				obj = GetBrick(1f);
				obj.transform.localScale = new Vector3(ba*f, bh*f, bb*f);
				obj.transform.position = pos + new Vector3(-Width/2 + ba/2  + j*ba,h,-Width/2 + bb/2);
				if(!even(i)) {
					obj.transform.position += new Vector3(bb, 0, 0);
				}
				if(isWindow(i, j, towerWidthBlockCount)) {
					obj.transform.localScale = new Vector3(ba/2*f, bh*f, bb*f);
					if(even(i)) {
						obj.transform.position += new Vector3(-ba/4, 0, 0);
					} else {
						obj.transform.position += new Vector3(ba/4, 0, 0);
					}
				}
			}
			
			for(int j = 0; j < towerWidthBlockCount; ++j) {
				obj = GetBrick(1f);
				obj.transform.localScale = new Vector3(bb*f, bh*f, ba*f);
				obj.transform.position = pos + new Vector3(-Width/2 + bb/2, h, Width/2 - ba/2 - j*ba);
				if(!even(i)) {
					obj.transform.position += new Vector3(0,0, -bb);
				}
				if(isWindow(i, j, towerWidthBlockCount)) {
					obj.transform.localScale = new Vector3(bb*f, bh*f, ba/2*f);
					if(even(i)) {
						obj.transform.position += new Vector3(0,0, ba/4);
					} else {
						obj.transform.position += new Vector3(0,0,-ba/4);
					}
				}
			}
			// Width narrows each course while bh stays fixed, and h climbs by bh*c so the courses
			// overlap slightly. After 28 courses at 0.99, the width is about 0.75 of its start.
			Width *= coneShape;
			ba *= coneShape;
			bb *= coneShape;
			h += bh*c;
		}
		h -= bh/2*c;
		// The roof widens by 10% to overhang the walls. It is laid as four slabs, each a quarter
		// of the width in x and the full width in z.
		Width *= 1.1f;
		float crenelation = Width/4;
		for(int i = 0; i < 4; ++i) {
			obj = GetBrick(1f);
			obj.transform.localScale = new Vector3(crenelation*f, bh*f, Width*f);
			obj.transform.position = pos + new Vector3(Width/2 - crenelation/2 - crenelation*i, h+bh/2, 0);
		}
		h += bh*c;
		cannonInstance = Object.Instantiate(Cannon);
		cannonInstance.GetComponent<AICannonController>().Player = PlayerCannonToTarget;
		cannonInstance.transform.position = new Vector3(pos.x, pos.y+h+0.1f, pos.z);
		
		// An odd count puts even indices at both ends of each edge, so every corner gets a tooth;
		// 10 becomes 9.
		if(even(toothCount)) {
			toothCount -=1;
		}
		
		crenelation = Width/toothCount;
		bh = crenelation;
		GameObject FlagTarget = null;
		for(int i = 0; i < toothCount; ++i) {
			for(int j = 0; j < toothCount; ++j) {
				if(i == 0 || i == toothCount-1 || j == 0 || j == toothCount-1) {
					if(even(i) && even(j)) {
						GameObject tooth = GetBrick(0.5f);
						FlagTarget = tooth;
						tooth.transform.localScale = new Vector3(crenelation*f, bh*f, crenelation*f);
						tooth.transform.position = pos + new Vector3(-Width/2 + crenelation/2 + crenelation*i, h+bh/2, Width/2 - crenelation/2 - crenelation*j);
					}
				}
			}
		} 
		
		// FlagTarget is the last tooth placed, the corner at maximum x and minimum z. The fixed
		// joint makes the flag fall with that tooth.
		if(FlagTarget) {
		   GameObject Flag = Object.Instantiate(FlagPrefab);
		   Flag.transform.position = FlagTarget.transform.position;
		   Flag.transform.localPosition += new Vector3(0,2.3f,0);
		   Flag.AddComponent<FixedJoint>().connectedBody = FlagTarget.GetComponent<Rigidbody>();
		}
	}
	
	bool isWindow(int level, int blockNum, int blockCount) {
		for(int i = 0; i < windowLevelCount; ++i) {
			if(winLevels[i] == level || winLevels[i] == level + 1) {
				if(isMidleBlock(blockNum, blockCount, !even(i))) {
					return true;
				}
			}
		}
		return false;
	}
	
	bool isMidleBlock(int par, int parCount, bool doubeWin) {
		if(parCount > 2) {
			if(doubeWin) {
				if(parCount > 7) {
					// Integer division: with 8 blocks the two windows fall on blocks 2 and 6.
					// Walls of 3 to 7 blocks get none here.
					if(par == parCount/4 || par == parCount/4*3) {
						return true;
					}
				}
			} else {
				if(par == parCount/2) {
					return true;
				}
			}
		}
		return false;
	}
	
	bool even(int par) {
		if(par%2 == 0) {
			return true;
		} else {
			return false;
		}
	}
}
