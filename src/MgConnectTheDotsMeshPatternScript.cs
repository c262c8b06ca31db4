/*
 * Instantiates a pattern prefab, keeps it in front of the camera, and turns raycast hits on the
 * pattern's section colliders into a progress fraction that drives a shader threshold on the
 * "finished" mesh. InitializePatternAsset is the entry point: it instantiates and renames the
 * prefab, then InitializePattern finds the start and finish objects, the numbered node and section
 * children, and the two meshes by path under that name. Tracing goes through UpdateColliderState,
 * AreCollidersInRightOrder and AreAllCollidersHit, which share mColliderState, indexed in parallel
 * with mColliderList. Each frame Update tracks whether the latest percent has dropped below the
 * kept one and, while stopUpdate is set, blinks a purple copy of the unfinished mesh.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MgConnectTheDotsMeshPatternScript : MonoBehaviour 
{
	/// <summary>
	/// Root object name. Every lookup builds a "root/child" path from it, so the instantiated
	/// prefab must carry this exact name before any child is searched.
	/// </summary>
	private string	mPatternGOName						= "MgConnectTheDots_PatternMesh";
	private string	mPatternGOMeshFinishedName			= "meshFinished";
	private string	mPatternGOMeshUnFinishedName		= "meshUnfinished";	
	
	/// <summary>
	/// Children are found as prefix plus index (node_0, node_1, ...), counting up from zero until
	/// the first missing number.
	/// </summary>
	private string	mPrefixNodeName						= "node_";
	private string	mPrefixColliderName					= "section_";
	private string	mPrefixStartName					= "start";
	private string	mPrefixFinishName					= "finish";

	/// <summary>
	/// The unfinished mesh is set to a full threshold of 1 at setup, while the finished mesh starts
	/// at mDefaultFinishedPercent (0) and grows with progress.
	/// </summary>
	private float	mDefaultUnFinishedPercent			= 1.0f;

	/// <summary>
	/// Shader float written on every child renderer's material by ChangeMeshShaderValue.
	/// </summary>
	private string	mShaderGradientPropertyName			= "_uvthreshold";

	private GameObject				mPatternGO						= null;
	private GameObject				mPatternMeshFinishedGO			= null;
	private GameObject				mPatternMeshUnFinishedGO		= null;

	private List<GameObject>		mNodeList						= new List<GameObject>();
	private List<GameObject>		mColliderList					= new List<GameObject>();
	
	/// <summary>
	/// Per-section progress. Free sections are not yet covered. Occupied sections count as covered
	/// from setup, because they overlap start or finish or lie outside them. Traced is set by
	/// UpdateColliderState.
	/// </summary>
	public class ColliderState
	{
		public enum StateCode
    	{
			Free						= 0,
			Occupied					= 1,
			Traced						= 2,
    	};
		
		private StateCode				mState							= StateCode.Free;
		
		public ColliderState()
		{
		}
		
		public StateCode state
		{
			get
			{
				return mState;
			}
			set
			{
				mState					= value;
			}
		}
	};
	
	/// <summary>
	/// Entry i always describes mColliderList[i]: both lists are filled in the same loop and
	/// cleared together in ClearColliderList.
	/// </summary>
	private List<ColliderState>		mColliderState					= new List<ColliderState>();
	private float					mDefaultFinishedPercent			= 0.0f;
	/// <summary>
	/// mCurrentPercent keeps the highest value reached unless a forced update lowers it;
	/// mAlwaysPercent is always the latest clamped value.
	/// </summary>
	private float					mCurrentPercent					= 0.0f;
	private float					mAlwaysPercent					= 0.0f;
	private bool					mPercentGoingBack				= false;
	/// <summary>
	/// Blinking overlay copy of the unfinished mesh, created and destroyed by NixUpdateColour.
	/// </summary>
	private GameObject				mNnixObject						= null;
	private Color					mPurpleNixColor           					 = new Color(178.0f / 255.0f, 53.0f / 255.0f, 216.0f / 255.0f);
    /// <summary>
    /// Alpha change per second. Its sign flips each time alpha crosses 0 or 1, so a full sweep
    /// takes about 1/3.03 ≈ 0.33 s.
    /// </summary>
    private float					blinkPurpleBlinkSpeed					= 3.030303f;

	private GameObject				mStartGameObject				= null;
	private GameObject				mFinishGameObject				= null;
	
	/// <summary>
	/// While true, the pattern stops following the camera and the purple overlay blinks.
	/// </summary>
	public bool stopUpdate = false;
	
	public bool percentGoingBack
	{
		get
		{
			return mPercentGoingBack;
		}
	}

	public GameObject patternGameObject 
    {
  		get { return mPatternGO; }
    }

	public void ClearNodeList()
	{
		mNodeList.Clear();
	}

	public void ClearColliderList()
	{
		mColliderList.Clear();
		mColliderState.Clear();
	}

	/// <summary>
	/// Also resets sections marked Occupied at setup; InitializeColliderState must run again to
	/// restore them.
	/// </summary>
	public void ClearColliderStateHitList()
	{
		foreach(ColliderState cs in mColliderState)
		{
			cs.state					= ColliderState.StateCode.Free;
		}
	}
	
	public GameObject GetStartGameObject()
	{
		return mStartGameObject;
	}
	
	public GameObject GetFinishGameObject()
	{
		return mFinishGameObject;
	}
	
	/// <summary>
	/// Nodes are stored in suffix order, so this is node_0 and GetEndNodeGO is the highest
	/// contiguous index.
	/// </summary>
	public GameObject GetStartNodeGO()
	{
		return (mNodeList.Count == 0) ? null : mNodeList[0];
	}
	
	public GameObject GetEndNodeGO()
	{
		return (mNodeList.Count == 0) ? null : mNodeList[mNodeList.Count - 1];	
	}

	public void DestroyResource()
	{
		Destroy(mPatternGO);		
	}

	/// <summary>
	/// Reading Renderer.material gives each renderer its own material instance, so the threshold
	/// changes only this object's renderers.
	/// </summary>
	private void		ChangeMeshShaderValue(GameObject go, float v)
	{
		if(go == null)
		{
			return;	
		}

		Renderer[] renderers 				= go.GetComponentsInChildren<Renderer>();
		foreach(Renderer r in renderers)
		{
			r.material.SetFloat(mShaderGradientPropertyName, v);
		}
	}

	private void InitializePatternMesh()
	{	
		mPatternMeshFinishedGO 				= GameObject.Find(string.Format("{0}/{1}", mPatternGOName, mPatternGOMeshFinishedName));
		if(mPatternMeshFinishedGO != null)
		{
			if(mPatternMeshFinishedGO.GetComponent<Renderer>().material.shader == null)
			{
				Debugger.LogError("MgConnectTheDots: the shader was not found for the mesh");
			}
			
			ChangeMeshShaderValue(mPatternMeshFinishedGO, mDefaultFinishedPercent);
		}
		else
		{
			Debugger.LogError("MgConnectTheDots: Failed to find the game object: " + mPatternGOMeshFinishedName);
		}

		mPatternMeshUnFinishedGO 			= GameObject.Find(string.Format("{0}/{1}", mPatternGOName, mPatternGOMeshUnFinishedName));
		if(mPatternMeshUnFinishedGO != null)
		{		
			if(mPatternMeshUnFinishedGO.GetComponent<Renderer>().material.shader == null)
			{
				Debugger.LogError("MgConnectTheDots: the shader was not found for the mesh");
			}
			
			ChangeMeshShaderValue(mPatternMeshUnFinishedGO, mDefaultUnFinishedPercent);
		}
		else
		{
			Debugger.LogError("MgConnectTheDots: Failed to find the game object: " + mPatternGOMeshUnFinishedName);
		}
	}

	private void InitializePattern()
	{
		mPatternGO 								= GameObject.Find(mPatternGOName);
		if(mPatternGO == null) 
		{
			Debugger.LogError("MgConnectTheDots: pattern game object not found");	
		}
		
		// Copies the root's layer to direct children only; deeper descendants keep their own
		// layer.
		foreach(Transform t in mPatternGO.transform)
		{
			t.gameObject.layer 					= mPatternGO.layer;
		}
		
		// Start and finish must be found first, because InitializeNodeAndCollider ends with
		// InitializeColliderState, which tests section bounds against their colliders.
		InitializeStartAndEndGameObject();
		InitializeNodeAndCollider();
		InitializePatternMesh();
	}
	
	/// <summary>
	/// Appends to goList without clearing it, so callers clear first. A gap ends the scan: node_0,
	/// node_1, node_3 yields two entries.
	/// </summary>
	private void SearchPatternHelpGameObject(string prefixName, ref List<GameObject> goList, int startIndex)
	{
		if((mPatternGO == null) || (goList == null))
		{
			return;	
		}
		
		string			goPath				= "{0}/{1}{2}";
		int				index				= startIndex;

		while(true)
		{
			string		goName				= string.Format(goPath, mPatternGOName, prefixName, index);
			GameObject	searchGO			= GameObject.Find(goName);
			if(searchGO == null)
			{
				break;
			}
			
			goList.Add(searchGO);
			
			++index;
		}
	}
	
	private GameObject FindSubGameObject(string name)
	{
		return GameObject.Find(string.Format("{0}/{1}", mPatternGOName, name));
	}

	private void InitializeStartAndEndGameObject()
	{
		mStartGameObject					= FindSubGameObject(mPrefixStartName);
		if(mStartGameObject != null)
		{
			// A MeshCollider with a kinematic Rigidbody is added only when no collider exists, so
			// physics never moves the object.
			bool	needCollider				= (mStartGameObject.GetComponent<Collider>() == null) ? true : false;
			if(needCollider)
			{
				MeshCollider		collider			= mStartGameObject.AddComponent<MeshCollider>();
				Rigidbody			rigidBody			= mStartGameObject.AddComponent<Rigidbody>();			
				if(rigidBody != null)
				{
					rigidBody.isKinematic				= true;
				}
			}
		}
		else
		{
			Debugger.LogError(string.Format("MgConnectTheDots: [{0}] not found", mPrefixStartName));	
		}

		mFinishGameObject					= FindSubGameObject(mPrefixFinishName);
		if(mFinishGameObject != null)
		{
			bool	needCollider				= (mFinishGameObject.GetComponent<Collider>() == null) ? true : false;
			if(needCollider)
			{
				MeshCollider		collider			= mFinishGameObject.AddComponent<MeshCollider>();
				Rigidbody			rigidBody			= mFinishGameObject.AddComponent<Rigidbody>();			
				if(rigidBody != null)
				{
					rigidBody.isKinematic			= true;
				}
			}
		}
		else
		{
			Debugger.LogError(string.Format("MgConnectTheDots: [{0}] not found", mPrefixFinishName));	
		}
	}

	private void InitializeNodeAndCollider()
	{
		SearchPatternHelpGameObject(mPrefixNodeName, ref mNodeList, 0);
		if(mNodeList.Count == 0)
		{
			Debugger.LogError("MgConnectTheDots: the node count = 0");
		}
		
		// Node colliders are removed because nodes serve only as path points for distance sums;
		// hits are taken from section colliders.
		for(int i = 0; i < mNodeList.Count; ++i)
		{
			Destroy(mNodeList[i].GetComponent<Collider>());
		}
		
		SearchPatternHelpGameObject(mPrefixColliderName, ref mColliderList, 0);
		if(mColliderList.Count == 0)
		{
			Debugger.LogError("MgConnectTheDots: the collider count = 0");
		}
		else
		{
			foreach(GameObject go in mColliderList)
			{
				// Removing the renderer leaves each section as an invisible hit area.
				Destroy(go.GetComponent<MeshRenderer>());
				
				MeshCollider	mc				= go.GetComponent<MeshCollider>();
				if(mc == null)
				{
					go.AddComponent<MeshCollider>();	
				}

				Rigidbody		rigidBody			= go.AddComponent<Rigidbody>();			
				if(rigidBody != null)
				{
					rigidBody.isKinematic			= true;
				}
				
				// One state per section, added in the same order as mColliderList.
				mColliderState.Add(new ColliderState());
			}
		}
		
		InitializeColliderState();
	}
  
	private Vector3 GetPositionFromMainCamera()
	{
		if(mPatternGO == null)
		{
			Debugger.LogError("mPatternGO == null");
			return Vector3.zero;
		}
		
		MgConnectTheDots	cs				= this.gameObject.GetComponent<MgConnectTheDots>();
		if(cs == null)
		{
			Debugger.LogError("MgConnectTheDots: MgConnectTheDots not found");
			return Vector3.zero;	
		}
		
		// ScreenToWorldPoint works in the camera's pixel rect. Setting the rect to full screen
		// makes the screen centre map to the view centre, and the saved rect is put back
		// afterwards.
		Rect	r 								= CameraController.Instance.GetComponent<Camera>().rect;
		CameraController.Instance.GetComponent<Camera>().rect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
		
		Vector3 finalPos						= CameraController.Instance.GetComponent<Camera>().ScreenToWorldPoint(new Vector3(Screen.width / 2.0f, Screen.height / 2.0f, cs.distanceFromCamera));
		
		CameraController.Instance.GetComponent<Camera>().rect = r;
		
		return finalPos;
	}
	
	/// <summary>
	/// Negates pitch and turns yaw by 180 so the pattern faces back toward the camera; a yaw of 30
	/// becomes 210.
	/// </summary>
	private Vector3 GetEularAnglesFromMainCamera()
	{
		return new Vector3(
			-CameraManager.Instance.activeCamera.transform.eulerAngles.x,
			CameraManager.Instance.activeCamera.transform.eulerAngles.y + 180,
			CameraManager.Instance.activeCamera.transform.eulerAngles.z);	
	}	
	
	private void UpdatePatternTransformWithCamera()
	{
		if(stopUpdate)
		{
			return;
		}
		
		if(mPatternGO != null)
		{
			// The pattern follows the camera only when MgConnectTheDotsMainCameraScript sits on
			// this object; that path also re-enables both meshes.
			MgConnectTheDotsMainCameraScript cs			= this.gameObject.GetComponent<MgConnectTheDotsMainCameraScript>();
			if(cs != null)
			{
				mPatternGO.transform.position		= GetPositionFromMainCamera();
				mPatternGO.transform.eulerAngles	= GetEularAnglesFromMainCamera();
			
				EnableMesh(true);
			}
		}
	}
	
	private void EnableMesh(bool e)
	{
		if(mPatternMeshFinishedGO 					!= null)
		{
			if(mPatternMeshFinishedGO.GetComponent<Renderer>().enabled != e)
			{
				mPatternMeshFinishedGO.GetComponent<Renderer>().enabled 	= e;
			}
		}
		if(mPatternMeshUnFinishedGO 				!= null)
		{
			if(mPatternMeshUnFinishedGO.GetComponent<Renderer>().enabled != e)
			{
				mPatternMeshUnFinishedGO.GetComponent<Renderer>().enabled 	= e;
			}
		}
		
	}	
	
	public void InitializePatternAsset()
	{
		ClearNodeList();
		ClearColliderList();
		
		MgConnectTheDots	cs				= this.gameObject.GetComponent<MgConnectTheDots>();
		if(cs == null)
		{
			Debugger.LogError("MgConnectTheDots: MgConnectTheDots not found");
			return;
		}
		
		MgConnectTheDotsAssetLoadingScript ar							= this.gameObject.GetComponent<MgConnectTheDotsAssetLoadingScript>();
		if(ar == null)
		{
			Debugger.LogError("MgConnectTheDots: MgConnectTheDotsAssetLoadingScript not found");
			return;
		}
		
		if(ar.patternAssetGO 							== null)
		{
			Debugger.LogError("MgConnectTheDots: pattern asset game object not loaded correctly");
			return;
		}

		// Placed at the origin with the camera-facing rotation; the position is set from the
		// camera a few steps later.
		mPatternGO 										= Instantiate(ar.patternAssetGO, Vector3.zero, Quaternion.Euler(GetEularAnglesFromMainCamera())) as GameObject;
		if(mPatternGO 									== null)
		{
			Debugger.LogError("MgConnectTheDots: Failed to instantiate pattern asset");
			return;
		}
		
		EnableMesh(false);

		// Renamed before InitializePattern, whose path lookups depend on this name.
		mPatternGO.name									= mPatternGOName;

		mPatternGO.transform.position					= GetPositionFromMainCamera();			
		mPatternGO.layer								= MgConnectTheDots.gameLayer;

		UpdatePatternTransformWithCamera();
		
		InitializePattern();
	}
	
	private GameObject GetColliderByName(string name)
	{
		foreach(GameObject go in mColliderList)
		{
			// Case-insensitive match, unlike GetNodeByName and UpdateColliderState, which compare
			// case-sensitively.
			if(String.Compare(go.name, name, true)		== 0)
			{
				return go;	
			}
		}
		
		return null;
	}
	
	private int GetColliderIndexByName(string name)
	{
		for(int i = 0; i < mColliderList.Count; ++i)
		{
			if(String.Compare(mColliderList[i].name, name, true) == 0)
			{
				return i; 	
			}
		}
		
		return -1;
	}
	
	private GameObject GetNodeByName(string name)
	{
		foreach(GameObject go in mNodeList)
		{
			if(String.Compare(go.name, name)			== 0)
			{
				return go;	
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Sums straight segment lengths from node indexStart to node indexEnd. With nodes at (0,0,0),
	/// (3,4,0) and (3,4,2), the range 0..2 gives 5 + 2 = 7. Negative or reversed indices and equal
	/// indices give 0, and indexEnd must be below the node count.
	/// </summary>
	private float CalculateNodeDistance(int indexStart, int indexEnd)
	{
		float			d							= 0.0f;
		
		if((indexStart < 0) || (indexEnd < 0))
		{
			return d;	
		}
		
		if(indexStart > indexEnd)
		{
			return d;	
		}
		
		for(int i = indexStart; i < indexEnd; ++i)
		{
			d										+= (mNodeList[i].transform.position - mNodeList[i + 1].transform.position).magnitude;	
		}
		
		return d;
	}
	
	/// <summary>
	/// Section i runs from node i to node i+1, so node i+1 must exist. The result is the projection
	/// of pos onto that segment's unit direction, which can be negative or longer than the segment.
	/// With node i at (0,0,0), node i+1 at (10,0,0) and pos (4,3,0) it is 4.
	/// </summary>
	private float CalculateNodeSubDistance(Vector3 pos, int colliderIndex)
	{
		float			d							= 0.0f;

		if(colliderIndex < 0)
		{
			return d;
		}

		d										= (pos - mNodeList[colliderIndex].transform.position).magnitude;
		
		Vector3			v1							= (pos - mNodeList[colliderIndex].transform.position);
		Vector3			v2							= (mNodeList[colliderIndex + 1].transform.position - mNodeList[colliderIndex].transform.position).normalized;
		
		float			c							= Vector3.Dot(v1, v2);
		
		d											= c;
		
		return d;
	}
	
	/// <summary>
	/// Progress equals the path length before the hit section plus the projection inside it,
	/// divided by the whole path. With a total of 20, section 1 starting at 10 and a projection of
	/// 4, the result is 0.7. A hit on a non-section object returns 0.
	/// </summary>
	public float CalculatePercent(RaycastHit rh)
	{
		GameObject		go							= GetColliderByName(rh.collider.gameObject.name);
		if(go										== null)
		{
			return 0.0f;	
		}
		
		int				ciByName					= GetColliderIndexByName(go.name);
		if(ciByName									< 0)
		{
			return 0.0f;
		}
		
		float			d1							= CalculateNodeDistance(0, mNodeList.Count - 1);
		float			d2							= CalculateNodeDistance(0, ciByName);
		float			d2_						= CalculateNodeSubDistance(rh.point, ciByName);
		
		float			p							= (d2 + d2_) / d1;
		
		// The projection can overshoot the segment at either end, so the ratio is clamped to 0..1.
		p											= (p < 0.0f) ? 0.0f : p;
		p											= (p > 1.0f) ? 1.0f : p;
		return p;
	}
	
	/// <summary>
	/// Case-insensitive prefix test; a null culture means the current culture is used.
	/// </summary>
	public bool IsGameObjectPathNode(string name)
	{
		return name.StartsWith(mPrefixNodeName, true, null);
	}
	
	public bool IsGameObjectCollider(string name)
	{
		return name.StartsWith(mPrefixColliderName, true, null);
	}
	
	public bool IsFirstSectionColliderGameObject(string name)
	{
		if(mColliderList.Count == 0)
		{
			return false;	
		}
		
		return (String.Compare(name, mColliderList[0].name, true) == 0) ? true : false;
	}
	
	/// <summary>
	/// When the start object has a collider, which setup adds if missing, only its name matches;
	/// otherwise the first section stands in for the start.
	/// </summary>
	public bool IsStartGameObject(string name)
	{		
		if(mStartGameObject.GetComponent<Collider>() != null)
		{
			return (String.Compare(mStartGameObject.name, name, true) == 0) ? true : false;		
		}
		
		return IsFirstSectionColliderGameObject(name);
	}
	
	public bool IsLastSectionColliderGameObject(string name)
	{
		if(mColliderList.Count == 0)
		{
			return false;	
		}
		
		return (String.Compare(name, mColliderList[mColliderList.Count - 1].name, true) == 0) ? true : false;
	}
	
	public bool IsFinishGameObject(string name)
	{
		if(mFinishGameObject.GetComponent<Collider>() != null)
		{		
			return (String.Compare(mFinishGameObject.name, name, true) == 0) ? true : false;		
		}
		
		return IsLastSectionColliderGameObject(name);
	}
	
    /// <summary>
    /// Compares against the bare name "start", whereas IsStartGameObject compares against the found
    /// object's name.
    /// </summary>
    public bool IsGameObjectStart(string name)
    {
        return (String.Compare(name, mPrefixStartName, true) == 0) ? true : false;
    }
   
	public bool IsGameObjectFinish(string name)
	{
		return (String.Compare(name, mPrefixFinishName, true) == 0) ? true : false;
	}

	/// <summary>
	/// Without forced, progress only rises: current 0.6 with p 0.4 keeps 0.6 but sets
	/// mAlwaysPercent to 0.4, and Update then flags going back. Forced may lower it. Only the
	/// finished mesh threshold changes.
	/// </summary>
	public void UpdateProgressPercent(float p, bool forced = false)
	{
		p											= (p < 0.0f) ? 0.0f : p;
		p											= (p > 1.0f) ? 1.0f : p;
		
		if(forced)
		{
			mCurrentPercent							= p;
		}
		else
		{
			if(p > mCurrentPercent)
			{
				mCurrentPercent						= p;
			}
		}
		
		mAlwaysPercent								= p;
		
		ChangeMeshShaderValue(mPatternMeshFinishedGO, mCurrentPercent);
	}


	/// <summary>
	/// The sparkle setup runs once on entering the going-back state. The state clears when the
	/// latest percent reaches the kept one again.
	/// </summary>
	private void UpdatePercentStatus()
	{
		if(mAlwaysPercent < mCurrentPercent && mPercentGoingBack == false)
		{
			mPercentGoingBack		= true;

			MgConnectTheDotsSparkleScript 		sparkleScript								= this.gameObject.GetComponent<MgConnectTheDotsSparkleScript>();
			if(sparkleScript != null)
			{
				sparkleScript.SetupSparklePropertiesForStayingStatus();
			}
		}
		else if(mAlwaysPercent >= mCurrentPercent && mPercentGoingBack == true)
		{
			mPercentGoingBack		= false;
		}
	}

	// Update is called once per frame
	void Update()
	{
		
		UpdatePercentStatus();

		UpdatePatternTransformWithCamera();
        NixUpdateColour(stopUpdate);
	}
	
	/// <summary>
	/// Exact, case-sensitive name match. Returns false and changes nothing when no section has that
	/// name.
	/// </summary>
	public bool	UpdateColliderState(string colliderName)
	{
		for(int i = 0; i < mColliderList.Count; ++i)
		{
			if(String.Compare(mColliderList[i].name, colliderName) == 0)
			{
				mColliderState[i].state					= ColliderState.StateCode.Traced;
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Marks sections whose bounds box intersects the start collider's bounds box. The forward walk
	/// then keeps only the leading run: after the first Free entry, later Occupied entries go back
	/// to Free, so O,O,F,O becomes O,O,F,F.
	/// </summary>
	public List<ColliderState>		InitializeColliderStateForStartObject()
	{
		List<ColliderState>		csList					= new List<ColliderState>();
		for(int i = 0; i < mColliderState.Count; ++i)
		{
			csList.Add(new ColliderState());	
		}
		
		if(mStartGameObject == null)
		{
			Debugger.LogError("MgConnectTheDots: mStartGameObject == null");
			return csList;
		}
		
		for(int i = 0; i < mColliderList.Count; ++i)
		{
			Collider				cStart			= mStartGameObject.GetComponent<Collider>();
			Collider				cCollider		= mColliderList[i].GetComponent<Collider>();
			
			if(cStart != null && cCollider != null)
			{
				if(cStart.bounds.Intersects(cCollider.bounds))
				{
					// Maps the collider back to its index by name, so every section sharing that
					// name is marked.
					for(int j = 0; j < mColliderList.Count; ++j)
					{
						if(String.Compare(mColliderList[j].name, cCollider.gameObject.name) == 0)
						{
							csList[j].state			= ColliderState.StateCode.Occupied;
						}
					}
				}
			}
		}
		
		bool					stopSearch				= true;
		foreach(ColliderState cs in csList)
		{
			if(cs.state == ColliderState.StateCode.Free)
			{
				stopSearch						= false;
			}
			
			if(cs.state == ColliderState.StateCode.Occupied && stopSearch == false)
			{
				cs.state						= ColliderState.StateCode.Free;
			}
		}
		
		return csList;
	}
	
	/// <summary>
	/// Mirror of the start version, run from the end. Both loops stop at i &gt; 0, so section 0 is
	/// never tested or reset. For example, F,O,F,O,O becomes F,F,F,O,O.
	/// </summary>
	public List<ColliderState>		InitializeColliderStateForFinishObject()
	{
		List<ColliderState>		csList					= new List<ColliderState>();
		for(int i = 0; i < mColliderState.Count; ++i)
		{
			csList.Add(new ColliderState());	
		}
		
		if(mFinishGameObject == null)
		{
			Debugger.LogError("MgConnectTheDots: mFinishGameObject == null");
			return csList;
		}
		
		for(int i = mColliderList.Count - 1; i > 0; --i)
		{
			Collider				cStart			= mFinishGameObject.GetComponent<Collider>();
			Collider				cCollider		= mColliderList[i].GetComponent<Collider>();
			
			if(cStart != null && cCollider != null)
			{
				if(cStart.bounds.Intersects(cCollider.bounds))
				{
					for(int j = 0; j < mColliderList.Count; ++j)
					{
						if(String.Compare(mColliderList[j].name, cCollider.gameObject.name) == 0)
						{
							csList[j].state			= ColliderState.StateCode.Occupied;
						}
					}
				}
			}
		}
		
		bool					stopSearch				= true;
		for(int i = csList.Count - 1; i > 0; --i)
		{
			if(csList[i].state == ColliderState.StateCode.Free)
			{
				stopSearch						= false;
			}
			
			if(csList[i].state == ColliderState.StateCode.Occupied && stopSearch == false)
			{
				csList[i].state						= ColliderState.StateCode.Free;
			}
		}
		
		return csList;
	}
	
	/// <summary>
	/// Merges the start and finish overlaps, then marks Free sections from each end as Occupied up
	/// to the first Occupied one. Example: F,F,O,F,F,O,F becomes O,O,O,F,F,O,O. With no overlap at
	/// all, the front loop marks every section.
	/// </summary>
	public void InitializeColliderState()
	{
		List<ColliderState>		csList					= InitializeColliderStateForStartObject();
		List<ColliderState>		csList_					= InitializeColliderStateForFinishObject();
		
		for(int i = 0; i < mColliderState.Count; ++i)
		{
			if(csList[i].state == ColliderState.StateCode.Occupied || csList_[i].state == ColliderState.StateCode.Occupied)
			{
				mColliderState[i].state					= ColliderState.StateCode.Occupied;
			}
		}
		
		for(int i = 0; i < mColliderState.Count; )
		{
			if(mColliderState[i].state == ColliderState.StateCode.Occupied)
			{
				break;		
			}
			
			if(mColliderState[i].state == ColliderState.StateCode.Free)
			{
				mColliderState[i].state					= ColliderState.StateCode.Occupied;
				++i;
			}
		}

		for(int i = mColliderState.Count - 1; i >= 0; )
		{
			if(mColliderState[i].state == ColliderState.StateCode.Occupied)
			{
				break;		
			}
			
			if(mColliderState[i].state == ColliderState.StateCode.Free)
			{
				mColliderState[i].state					= ColliderState.StateCode.Occupied;
				--i;
			}
		}
	}
	
	/// <summary>
	/// Fails when a Traced section directly follows a Free one. O,T,F,T fails at index 3; Occupied
	/// counts as passed.
	/// </summary>
	public bool AreCollidersInRightOrder()
	{
		for(int i = 1; i < mColliderState.Count; ++i)
		{
			if(mColliderState[i].state == ColliderState.StateCode.Traced && mColliderState[i - 1].state == ColliderState.StateCode.Free)
			{
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// True when no section is Free, so pre-occupied sections count as hit.
	/// </summary>
	public bool AreAllCollidersHit()
	{
		foreach(ColliderState cs in mColliderState)
		{
			if(cs.state == ColliderState.StateCode.Free)
			{
				return false;
			}
		}
		
		return true;
	}
	
    /// <summary>
    /// Creates the overlay once when show is set and the unfinished mesh exists. The offset along
    /// local z is half the sum of the start object's and the mesh's z: with the mesh at 0 and start
    /// at 0.02, the overlay lands at 0.01.
    /// </summary>
    protected void NixUpdateColour(bool show)
    {
        if (mNnixObject == null && show && mPatternMeshUnFinishedGO != null)
        {
            mNnixObject = Instantiate(mPatternMeshUnFinishedGO);
            mNnixObject.transform.parent = mPatternMeshUnFinishedGO.transform.parent;
            mNnixObject.transform.localRotation = mPatternMeshUnFinishedGO.transform.localRotation;

            Vector3 pos;
            if (mStartGameObject!=null)
            {
                pos = new Vector3(0.0f, 0.0f, 0.5f*(mStartGameObject.transform.localPosition.z + mPatternMeshUnFinishedGO.transform.localPosition.z));
            }
            else
            {
                pos = new Vector3(0.0f, 0.0f, 0.005f);
            }

            mNnixObject.transform.localPosition = mPatternMeshUnFinishedGO.transform.localPosition + pos;

            // Clones the material so colour changes and the cleared texture do not reach the mesh
            // it was copied from; alpha starts at 0.
            mNnixObject.GetComponent<Renderer>().material = Instantiate(mNnixObject.GetComponent<Renderer>().material);
            mNnixObject.GetComponent<Renderer>().material.mainTexture = null;
            mPurpleNixColor.a = 0.0f;
            mNnixObject.GetComponent<Renderer>().material.color = mPurpleNixColor;
        }
        if (mNnixObject != null)
        {
            if (show)
            {
                // Next colour
                float nextAlpha = mPurpleNixColor.a + blinkPurpleBlinkSpeed * Time.deltaTime;
                if (nextAlpha < 0.0f || nextAlpha > 1.0f)
                {
                    nextAlpha = Mathf.Clamp01(nextAlpha);

                    blinkPurpleBlinkSpeed = -blinkPurpleBlinkSpeed;


                }

                mPurpleNixColor.a = nextAlpha;

                mNnixObject.GetComponent<Renderer>().material.color = mPurpleNixColor;

            }
            else
            {
                // This step is not scaled by frame time. At about 3.03 it exceeds any alpha up to
                // 1, so the first call with show false destroys the overlay.
                float fadeSpeed = Mathf.Abs(blinkPurpleBlinkSpeed);
                float nextAlpha = mPurpleNixColor.a - fadeSpeed;
                if (nextAlpha < 0)
                {
                    // The cloned material belongs to this overlay, so it is destroyed together
                    // with its object.
                    Destroy(mNnixObject.GetComponent<Renderer>().material);

                    Destroy(mNnixObject);

                    mNnixObject = null;

                }
                else
                {
                    mPurpleNixColor.a = nextAlpha;
                    mNnixObject.GetComponent<Renderer>().material.color = mPurpleNixColor;
                }



            }

        }
    }

}
