/*
 * Declares the contracts for emote actions, movement input controllers and items with integer
 * identifiers.
 */
using UnityEngine;

public interface IEmoteComponent
{
	/// <summary>
	/// Returns a float result for the given player ID.
	/// </summary>
	float Execute(long playerId);
}

public interface IEnvironmentController
{
	bool ForwardMovement();
	bool BackwardMovement();
	bool LeftMovement();
	bool RightMovement();
	bool LeftRotation();
	bool RightRotation();
	bool StrafeButton();
	bool JumpEnabled();
	void OnEnable(Controller parent);
	void OnDisable();
	float OnUpdate();
	float GetAxis(string axisType);
	bool HasTurningFactor();
	float GetTurningFactor();
	bool HasMovingDirection();
	Vector3 GetMovingDirection();
}

public interface IItem
{
	void SetIdentifier(int id);
	int GetIdentifier();
}
