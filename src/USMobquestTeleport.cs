/*
 * Teleports the player to the quest template's spawn point when clicked. The click handler parses
 * the position and rotation, blocks further clicks and sets the shared USNpcTeleport.Active flag.
 * A timeline then hides the avatar, moves it after 1.5 seconds and restores everything at 2.0
 * seconds. Because the flag is shared, no other teleport can start while this one runs.
 */
using System;
using System.Globalization;
using UnityEngine;

public class USMobquestTeleport : UIScript {
	public Mobquest quest;
	
	Vector3 mSpawnPosition;
	Quaternion mSpawnRotation;
	
	public override void OnMouseClick(KeyCode key, Vector2 pos) {
		// Clicks are ignored when no quest is assigned or while any teleport using
		// USNpcTeleport.Active is running.
		if (quest!=null && !USNpcTeleport.Active) {
            if (!string.IsNullOrEmpty(quest.template.spawnPoint))
            {
                // Expects "x,y,z|qx,qy,qz,qw"; float.Parse uses the invariant culture and throws on
                // a malformed part.
                string[] positionRotation = quest.template.spawnPoint.Split('|');
                string[] vectors = positionRotation[0].Split(',');
                string[] quaternion = positionRotation[1].Split(',');
                mSpawnPosition = new Vector3(float.Parse(vectors[0], CultureInfo.InvariantCulture), float.Parse(vectors[1], CultureInfo.InvariantCulture), float.Parse(vectors[2], CultureInfo.InvariantCulture));
                mSpawnRotation = new Quaternion(float.Parse(quaternion[0], CultureInfo.InvariantCulture), float.Parse(quaternion[1], CultureInfo.InvariantCulture), float.Parse(quaternion[2], CultureInfo.InvariantCulture), float.Parse(quaternion[3], CultureInfo.InvariantCulture));

                // Clicking and the active flag are restored only by the 2.0 second action of the
                // timeline.
                Mouse.Instance.clickingEnabled = false;
                USNpcTeleport.Active = true;
                TeleportToPosition();
            }
            else
            {
                Debug.LogWarning("quest spawnPoint is empty:" + quest.template.oid);
            }

			
		}
	}
	
	void TeleportToPosition() {
		TimeLine timeLine = new TimeLine("TeleportPosition");
		
		// At 0 seconds, player input stops, the avatar and its name label are hidden, and smoke
		// appears at the current position.
		timeLine.Add(0, new TimeLineAction(delegate(TimeLineAction a) {
			PlayerController.ignoreInput = true;
			
			// Clears the Avatar layer's bit in the mask; for layer 8 that removes the value 256,
			// so the camera stops drawing that layer.
			CameraController.Instance.GetComponent<Camera>().cullingMask &= ~(1 << RaycastLayer.Avatar);
			
			EntityName entityName = PlayerController.Instance.gameObject.GetComponent<EntityName>();
			if (entityName != null) {
				entityName.visible = false;
			}
			
			TeleportationSmoke.Instance.Display(PlayerController.Instance.transform.position);
		}));
		
		// At 1.5 seconds, while the avatar is hidden, the player is placed at the spawn pose. The
		// animation object's local rotation is reset, and smoke appears at the destination.
		timeLine.Add(1.5f, new TimeLineAction(delegate(TimeLineAction a) {
			LDScriptManager.Instance.StopPlayerInteraction();
			PlayerController.Instance.rotation = mSpawnRotation;
            PlayerController.Instance.position = mSpawnPosition;
            PlayerController.Instance.AnimationGameObject.transform.localRotation = Quaternion.identity;
			TeleportationSmoke.Instance.Display(mSpawnPosition);
		}));
		
		// At 2.0 seconds, each step taken at 0 seconds is undone, and clicking and the shared flag
		// are restored.
		timeLine.Add(2.0f, new TimeLineAction(delegate(TimeLineAction a) {
			CameraController.Instance.GetComponent<Camera>().cullingMask |= 1 << RaycastLayer.Avatar;
			
			EntityName entityName = PlayerController.Instance.gameObject.GetComponent<EntityName>();
			if (entityName != null) {
				entityName.visible = true;
			}
			
			PlayerController.ignoreInput = false;
			
			Mouse.Instance.clickingEnabled = true;
			USNpcTeleport.Active = false;
		}));

        timeLine.Start();
	}
}
