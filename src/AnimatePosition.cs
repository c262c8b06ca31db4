/*
 * Loops the object through offsets from its starting local position, one leg per timeBetweenPoints
 * seconds, after a delay of timeOffset seconds.
 */
using UnityEngine;
using System.Collections;

public class AnimatePosition : MonoBehaviour 
{
  public Vector3[] path;
  public float timeBetweenPoints = 1.0f;
  public float timeOffset;
  
  int index;
  float endTime;
  bool waiting = true;
  Vector3 origin;
  Vector3 currentPoint;
  Vector3 nextPoint;
  
  void Awake()
  {
    StartCoroutine(DelayStart());
  }
	
	// Update is called once per frame
	void Update () 
  {
    if (waiting)
      return;
    
    // Goes from 0 at the start of a leg to 1 at endTime; e.g. 0.25 s into a 1 s leg gives 0.25.
    float percent = 1 - (endTime - Time.time) / timeBetweenPoints;
    
    if (percent > 1)
    {
      SetNext();
    }
    else
    {
      transform.localPosition = Vector3.Slerp(currentPoint, nextPoint, percent);
    }
	}
  
  IEnumerator DelayStart()
  {
    yield return new WaitForSeconds(timeOffset);
    origin = transform.localPosition;
    currentPoint = transform.localPosition;
    nextPoint = origin + path[0];
    endTime = Time.time + timeBetweenPoints;
    waiting = false;
  }
  
  void SetNext()
  {
    ++index;
    currentPoint = nextPoint;
    endTime = Time.time + timeBetweenPoints;

    // After the last offset the leg returns to origin, and index -1 makes the next ++index start
    // again at path[0].
    if (index == path.Length)
    {
      index = -1;
      nextPoint = origin;
    }
    else
    {
      nextPoint = origin + path[index];
    }
  }
}
