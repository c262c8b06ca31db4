/*
 * An iTween component whose scale or move tween can be replayed, reversed or retargeted in place
 * instead of relaunched. GenerateScaleToTargets records the first start and target. ReverseTween
 * heads back to that start and ReTween heads to that target. Completion snaps to the nearer end
 * and then calls the owner's callback.
 */
using System;
using System.Collections;
using UnityEngine;

class USTweenBehaviour : iTween {
	private Vector3 to;
	private Vector3 from;

	//Method to reset tween
	public void ReTween(Vector3 newto,Vector3 newFrom,float newTime){
		runningTime = 0;
		// Progress is mirrored because start and end swap: 0.3 becomes 0.7, then is clamped to
		// 0..1.
		percentage = 1.0f - percentage;
		percentage = Mathf.Clamp(percentage,0,1);
		vector3s[0] = newFrom;
		vector3s[1] = newto;
		time = newTime;
		isRunning = true;
	}

	//Method to reverse tween
	public void ReverseTween(){
		runningTime = 0;
		percentage = 1.0f - percentage;
		percentage = Mathf.Clamp(percentage,0,1);
		if(vector3s != null){
			vector3s[0] = new Vector3(vector3s[1].x,vector3s[1].y,vector3s[1].z);
			vector3s[1] = from;
		}
		isRunning = true;
	}
	//Method to replay tween toward its target
	public void ReTween(){
		runningTime = 0;
		percentage = 1.0f - percentage;
		percentage = Mathf.Clamp(percentage,0,1);
		if(vector3s != null){
			vector3s[0] = new Vector3(vector3s[1].x,vector3s[1].y,vector3s[1].z);
			vector3s[1] = to;
		}
		isRunning = true;
	}
	protected override void GenerateScaleToTargets () {
		base.GenerateScaleToTargets();
		from = vector3s[0];
		to = vector3s[1];
	}

	//Launch tween new instance
	public static USTweenBehaviour LaunchTween (GameObject target, Hashtable args) {
		// The arguments are queued at the front of iTween.tweens before the component is added, so
		// the new component can find them.
		args = iTween.CleanArgs(args);
		if(args.Contains("scale")){
			args["type"] = "scale";
		//Fail Safe, Type Overwrite if Necessary
		}else if(args.Contains("move")){
			args["type"] = "move";
		}
		args["method"] = "to";

		//Generate Id if Needed
		if(!args.Contains("id")){
			args["id"] = iTween.GenerateID();
		}

		if(!args.Contains("target")){
			args["target"] = target;
		}

		iTween.tweens.Insert(0, args);
		return target.AddComponent<USTweenBehaviour>();
	}
	protected override void TweenComplete () {
		isRunning = false;	
		// Snaps to whichever end is nearer (0.6 gives 1, 0.5 gives 0), and apply puts the object
		// there.
		if(percentage > 0.5f){
			percentage = 1.0f;
		}else{
			percentage = 0.0f;
		}

		apply();

		//Give Call Back
		if(mCompleteCallback != null){
			mCompleteCallback();
		}
	}
}
