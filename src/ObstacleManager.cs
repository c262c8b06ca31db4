/*
 * Keeps a fixed set of obstacles ahead of the player. GeneratePlatforms instantiates
 * numberOfObstacles random prefabs spaced along x, and Update takes the oldest one, once it is
 * currentWrapDistance behind the player, moves it past the newest and sends it OnRecycle. Spacing
 * and wrap distance narrow from the easy to the hard values as the distance travelled grows over
 * difficultyDistanceRamp. lastPosition carries from one placement to the next, and the queue is
 * kept oldest-first. CleanUp destroys them all and nulls the queue, which idles Update until the
 * next GeneratePlatforms.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class ObstacleManager : MonoBehaviour
{
	public GameObject[] obstaclePrefab;
	public bool firstObjectUsesRange = true;
	public Vector2 horizontalRangeEasy = new Vector2(12f, 16f);
	public Vector2 horizontalRangeHard = new Vector2(5f, 8f);
	public float wrapDistanceEasy = 50f;
	public float wrapDistanceHard = 10f;
	public float startDistance = 0f;
	public int numberOfObstacles = 10;
	public float difficultyDistanceRamp = 1000f;
	public Vector2 randomRotationRange = new Vector2(0f, 0f);
	public Vector2 verticalSpace = new Vector2(-4.5f, 6.8f);
	
	private Vector3 lastPosition;
	private Queue<GameObject> obstacles;
	private Transform playerTransform;
	private float currentDifficulty;
	private float currentWrapDistance;
	
	private void Update() {
		
		// Null before GeneratePlatforms and after CleanUp.
		if (obstacles == null) {
			return;
		}
		UpdateDifficulty();
		// Only the front of the queue is checked, so at most one obstacle is recycled per frame.
		if(obstacles.Peek().transform.position.x + currentWrapDistance < playerTransform.position.x) {
			RecycleObstacle();
		}
	}
	
	public void GeneratePlatforms() {
		UpdateDifficulty();
		
		playerTransform = GameObject.Find("Player").transform;
		obstacles = new Queue<GameObject>();
		lastPosition = GameLogic.instance.playerStartPostition;		//player start x position
		lastPosition.z = transform.position.z;						//Match the obstacles height
		lastPosition.x += startDistance;							//Offset as easy
		for(int i = 0; i < numberOfObstacles; i++) {
			Vector3 nextPosition;
			// With firstObjectUsesRange off, the first obstacle sits at x = 0 whatever the start
			// position, and later ones space out from there.
			if (i == 0 && !firstObjectUsesRange) {
				nextPosition = lastPosition;
				nextPosition.x = 0f;
				nextPosition.y = UnityEngine.Random.Range(verticalSpace.x, verticalSpace.y);
				lastPosition = nextPosition;
			}else{
				nextPosition = GetNextPosition();
			}
			int randIndex = UnityEngine.Random.Range(0, obstaclePrefab.Length);
			GameObject go = Instantiate(obstaclePrefab[randIndex], nextPosition, obstaclePrefab[randIndex].transform.rotation);	//Create a new platform using a random prefab and the above position
			go.transform.parent = gameObject.transform;
			// A zero range means no random roll is applied, and the prefab's rotation is kept.
			if (randomRotationRange != Vector2.zero) {
				float randomRoation = UnityEngine.Random.Range(randomRotationRange.x, randomRotationRange.y);
				go.transform.Rotate(new Vector3(0f, 0f, randomRoation));
			}
			obstacles.Enqueue(go);																													//Put the platform into the queue, for displaying and recycling purposes
		}
	}
	
	public void CleanUp() {
		if(obstacles == null) {
			Debug.LogWarning("Is there a logic/sequence bug?");
			return;
		}
		while(obstacles.Count > 0) {
			Destroy(obstacles.Dequeue());
		}
		obstacles = null;
	}
	
	private void UpdateDifficulty() {
		// A zero ramp means always easy, and currentDifficulty is left untouched.
		if(difficultyDistanceRamp == 0.0f) {
			currentWrapDistance = wrapDistanceEasy;
		}else{
			// With startDistance 0, a ramp of 1000 and 250 travelled, difficulty is 0.25 and the
			// wrap distance is 50 − 0.25 × 40 = 40.
			currentDifficulty = Mathf.Clamp((GameLogic.instance.distanceTravelled - startDistance) / difficultyDistanceRamp, 0.0f, 1.0f);
			currentWrapDistance = wrapDistanceEasy - (currentDifficulty * (wrapDistanceEasy - wrapDistanceHard));
		}
	}
	
	private void RecycleObstacle() {
		GameObject go = obstacles.Dequeue();
		go.transform.position = GetNextPosition();

		if (randomRotationRange != Vector2.zero) {
			//Reset rotation before setting random rotation.
			go.transform.rotation = obstaclePrefab[0].transform.rotation;      
			float randomRoation = UnityEngine.Random.Range(randomRotationRange.x, randomRotationRange.y);
			go.transform.Rotate(new Vector3(0f, 0f, randomRoation));
		}

		obstacles.Enqueue(go);
		go.SendMessage("OnRecycle", SendMessageOptions.DontRequireReceiver);
	}
	
	private Vector3 GetNextPosition() {
		
		Vector3 newPosition = lastPosition;
		
		float leftRange;
		float rightRange;
		if(difficultyDistanceRamp == 0.0f) {
			leftRange = horizontalRangeEasy.x;
			rightRange = horizontalRangeEasy.y;
		}else{
			// Interpolates from easy to hard: at difficulty 0.25 the range (12,16)→(5,8) becomes
			// 12 − 0.25 × 7 = 10.25 to 16 − 0.25 × 8 = 14.
			leftRange = horizontalRangeEasy.x - (currentDifficulty * (horizontalRangeEasy.x - horizontalRangeHard.x));
			rightRange = horizontalRangeEasy.y - (currentDifficulty * (horizontalRangeEasy.y - horizontalRangeHard.y));
		}
		
		// x advances from the previous placement, while y is drawn fresh within verticalSpace.
		newPosition.x += UnityEngine.Random.Range(leftRange, rightRange);
		newPosition.y = UnityEngine.Random.Range(verticalSpace.x, verticalSpace.y);
		lastPosition = newPosition;
		return newPosition;
	}
}
