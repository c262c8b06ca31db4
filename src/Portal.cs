/*
 * Moves objects that enter this trigger, unless they carry an "Avatar" component; each such object
 * is first tagged with a short-lived PortalTag. In LevelChange mode, only Player-layer objects ask
 * the LevelChange singleton to load PortToLevel. In Teleport mode, rigidbodies are moved to
 * PortToPositionTransform and given portVelocity.
 */
using UnityEngine;

public class Portal : MonoBehaviour
{
	public bool Active = true;
	public enum PortalBehaviour
	{
		LevelChange,
		Teleport
	}
	public PortalBehaviour Behaviour;
	
	public string PortToLevel;
	public bool KeepWeapons;
	public Transform PortToPositionTransform;
	public Vector3 portVelocity;
	public Space portSpace = Space.Self;
	public float cooldown = 0;
	
	void Start()
	{
	}

	void Update()
	{

	}

	void EndCooldown()
	{

	}

	void OnTriggerEnter(Collider other)
	{
		if(Active && other.GetComponent("Avatar") == null)
		{
			other.gameObject.AddComponent<PortalTag>();
			switch(Behaviour)
			{
				case PortalBehaviour.LevelChange:
					// Objects on other layers keep their new tag but change no level.
					if(other.gameObject.layer != LayerMask.NameToLayer("Player"))
						return;

					LevelChange.Instance.ChangeLevel (PortToLevel, KeepWeapons);
					break;
				case PortalBehaviour.Teleport:
					if(other.GetComponent<Rigidbody> ())
					{
						this.GetComponent<AudioSource>().Play ();
						other.GetComponent<Rigidbody> ().position = PortToPositionTransform.position;
						// In Self space, portVelocity (0,0,5) launches along the target's forward
						// axis.
						if (portSpace == Space.Self) {
							other.GetComponent<Rigidbody> ().velocity = PortToPositionTransform.TransformDirection (portVelocity);
						} else {
							other.GetComponent<Rigidbody> ().velocity = portVelocity;
						}

					}

					break;
			}
		}
	}

}
