/*
 * Tracks the player's life points and turns collision kinetic energy above a threshold into
 * damage. When life reaches zero it sets dead, optionally spawns a death effect and, if respawns
 * is on, hides the object and schedules Respawn. Respawn moves the object to the respawn point, or
 * to the start position when none is set, and restores full life. Life points and dead are static,
 * so all instances share them, and Instance refers to the last instance awakened.
 */
using UnityEngine;

public class DamageToPlayer : MonoBehaviour {

	public int player_max_life = 300;
	
	public bool regenerate_life = true;
	public float start_regenerating_life_after;
	public float regenerate_life_timestep;
	public int regenerated_life_amount_per_timestep;
	
	public float kinetic_force_threshold_for_damage;
	public bool take_damage_from_collisions = true;
	
	public Transform current_respawn_point;
	public bool respawns = true;
	public float respawn_time;
	
	public Transform death_effect;
	public Transform respawn_effect;
	
	/// <summary>
	/// Shared by every instance; each instance's Start resets it to that instance's own maximum.
	/// </summary>
	private static int current_lifepoints;
	
	private Rigidbody this_rigidbody;
	private Transform this_transform;
	private Vector3 start_position;
	private static DamageToPlayer instance;
	public static bool dead = false;
	
	public static DamageToPlayer Instance{
		get{
			return instance;
		}
	}
	
	void Awake() {
		
		instance = this;
	}
	
	void Start () {
		
		this_rigidbody = GetComponent<Rigidbody>();
		this_transform = transform;
		
		current_lifepoints = player_max_life;
		start_position = this_transform.position;
	}
	
	
	void OnCollisionEnter (Collision col) {
	
		if (!take_damage_from_collisions) {
			return;
		}
		
		int calculated_damage = 0;
	
			float kinectic_force;
			//if the other rigidbody is missing or slower than 2 we calculate the kinetic force with the player's mass
			if (!col.rigidbody || col.rigidbody.velocity.magnitude < 2) {
				kinectic_force = CalculateKinecticEnergyUsingPlayerMass(col);
			}
			else {
				kinectic_force = CalculateKinecticEnergy(col);
			}
			
			if (kinectic_force > kinetic_force_threshold_for_damage) {
				// Damage is the energy above the threshold, truncated to an int: mass 2 at a
				// relative speed of 10 gives 0.5 * 2 * 100 = 100, and a threshold of 60 leaves 40
				// damage.
				calculated_damage = (int)(kinectic_force - kinetic_force_threshold_for_damage);
			}
		if (calculated_damage > 0) {
			ApplyDamage (calculated_damage);
		}
	}
	
	
	private float CalculateKinecticEnergyUsingPlayerMass (Collision col){
		return 0.5f * this_rigidbody.mass * Mathf.Pow(col.relativeVelocity.magnitude, 2);
	}
	
	private float CalculateKinecticEnergy (Collision col){
		return 0.5f * col.rigidbody.mass * Mathf.Pow(col.relativeVelocity.magnitude, 2);
	}
	
	private void HealPlayer(int amount_healed) {
		current_lifepoints = Mathf.Clamp(current_lifepoints + amount_healed, 0, player_max_life);
	}
	
	private void ApplyDamage(int damage) {
		
		// The clamp stops a large hit at 0 instead of going negative, so the check below treats it
		// as death.
		current_lifepoints = Mathf.Clamp(current_lifepoints - damage, 0, player_max_life);
		
		if (current_lifepoints <= 0) {
			
			dead = true;
			
			if (death_effect) {
				Instantiate(death_effect, transform.position, transform.rotation);
			}
			if (respawns) {
				// Respawn is called by name after respawn_time seconds; the object and its
				// children are hidden until then.
				Invoke("Respawn", respawn_time);
				gameObject.SetActiveRecursively(false);
			}
		}
	}
	
	public int GetCurrent_Lifepoints() {
		return current_lifepoints;
	}
	
	public int GetCurrent_Lifepoints_Percentage() {
		// Rounded to the nearest percent: 150 of 300 gives 50.
		return Mathf.RoundToInt(current_lifepoints * 100f / player_max_life);
	}
	
	private void Respawn() {
		if (!current_respawn_point) {
			transform.position = start_position;
		}
		else {
			transform.position = current_respawn_point.position;
		}
		gameObject.SetActiveRecursively(true);
		// The body is brought to rest so it does not keep the speed it had before it was hidden.
		this_rigidbody.velocity = Vector3.zero;
		current_lifepoints = player_max_life;
		dead = false;
		
		if (respawn_effect) {
			Instantiate(respawn_effect, transform.position, transform.rotation);
		}
	}
}
