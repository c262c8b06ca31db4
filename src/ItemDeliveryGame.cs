/*
 * A microgame won by delivering an item. SetConfiguration copies the trigger, arrow and hit-event
 * names, listens for DeliveryNotification, attaches particles to the player if a file is set, and
 * posts the arrow name with true. When a delivery arrives, HandleDelivery posts the win, starts
 * the matching trigger script on the delivered-to object and destroys this object. OnDestroy then
 * removes the listener and particles and posts the arrow name with false.
 */
using UnityEngine;

public class ItemDeliveryGame : MicroGameBehaviour 
{
	public const string DeliveryNotification = "DeliveryNotification";

	private string mTriggerScript;
	private string mArrowScript;
	private string mHitEvent;

	void Awake()
	{
		winMessage = "WinItemDeliveryGame";
		loseMessage = "LoseItemDeliveryGame";
	}

	public void SetConfiguration(IMicrogameConfiguration config)
	{
		ItemDeliveryGameConfiguration cfg = (ItemDeliveryGameConfiguration)config;
		// mPlayerDisabled is inherited from MicroGameBehaviour.
		mPlayerDisabled = cfg.disablePlayer;

		mTriggerScript = cfg.triggerScript;
		mArrowScript = cfg.arrowScript;
		mHitEvent = cfg.hitEvent;

		// Removed again in OnDestroy.
		NotificationService<GameObject>.AddListener(DeliveryNotification, HandleDelivery);

		if (!string.IsNullOrEmpty (cfg.particlesFile)) {
			ItemDeliveryParticleEffects.Instance.AttachToPlayer(cfg.particlesFile, PlayerController.Instance.gameObject, true);
		}

		if (!string.IsNullOrEmpty(mArrowScript)) {
			NotificationService<bool>.Notify(mArrowScript, true);
		}
	}

	private void OnDestroy()
	{
		NotificationService<GameObject>.RemoveListener(DeliveryNotification, HandleDelivery);

		if (PlayerController.Instance != null && PlayerController.Instance.gameObject != null) {
			ItemDeliveryParticleEffects.Instance.RemoveFromPlayer (PlayerController.Instance.gameObject, true);
		}

		if (!string.IsNullOrEmpty(mArrowScript)) {
			NotificationService<bool>.Notify(mArrowScript, false);
		}
	}

	private void HandleDelivery(GameObject param)
	{
		NotificationService<string>.Notify (winMessage, null, NotificationMode.DONT_REQUIRE_LISTENER);
		NotificationService<bool>.Notify ("RespawnMobIfNeeded", true);

		GameObject listener = param;
		// If there is no target object or no trigger name, the win is still reported and the
		// object is destroyed.
		if (listener != null && !string.IsNullOrEmpty(mTriggerScript)) {
			LDSimpleTrigger[] triggers = listener.GetComponents<LDSimpleTrigger>();
			foreach (LDSimpleTrigger trigger in triggers) {
				if (trigger.scriptName == mTriggerScript) {
					trigger.StartScript();

					if (!string.IsNullOrEmpty(mHitEvent)) {
						NotificationService<bool>.Notify(mHitEvent, true);
					}

					// Only the first trigger with the matching script name runs, and the hit event
					// is posted at most once.
					break;
				}
			}
		}

		Destroy(this.gameObject);
	}

	protected override bool isReadyForNix() {
		return false;
	}

	protected override void OnNixAction() {
	}
}
