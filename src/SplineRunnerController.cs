/*
 * Moves its GameObject along position, orientation, scale and opacity splines, all sampled at one
 * scalar parameter. Setting Target picks a heading. Each Update then speeds up toward TopSpeed,
 * brakes near the target, advances the parameter and writes every assigned spline's sample to the
 * transform and renderers. Setting Position jumps there at once and makes the target equal, so a
 * later Update settles in place instead of resuming the old run.
 */
using UnityEngine;

// -----------------------------------------------------------------------------------
// SplineRunnerController :
// Let you run along a spline, which position is given as a 0-100 percentage
// -----------------------------------------------------------------------------------

public class SplineRunnerController : MonoBehaviour {
	
	SplineV _PositionSpline;
	SplineF _OrientationSpline;
	SplineF _ScaleSpline;
	SplineF _OpacitySpline;
	
	float _SplinePosition;
	float _TargetPosition;
	float _Speed;
	
	Heading _Heading;
	float _TopSpeed = 2.0f;
	float _Acceleration = 0.2f;
	
	public float TopSpeed
	{
		set { _TopSpeed = value; }
	}
	
	public float Acceleration
	{
		set { _Acceleration = value; }
	}
	
	public SplineV PositionSpline
	{
		set	{ _PositionSpline = value; }
	}
	
	public SplineF OrientationSpline
	{
		set	{ _OrientationSpline = value; }
	}
	
	public SplineF ScaleSpline
	{
		set	{ _ScaleSpline = value; }
	}
	
	public SplineF OpacitySpline
	{
		set	{ _OpacitySpline = value; }
	}
		
	public float Position
	{
		get { return _SplinePosition; }
		set {
				_SplinePosition = value;
				_TargetPosition = value;
				ApplySplineTransform();
			}
	}
	
	public float Speed
	{
		get { return _Speed; }
		set { _Speed = value; }
	}
	
	public float Target
	{
		get { return _TargetPosition; }
		set { _TargetPosition = value;
				// Equal positions count as backward. Update then finds zero distance, brakes and
				// snaps to the target.
				if ( _SplinePosition < _TargetPosition )
				{
					_Heading = Heading.forward;
				}
				else
				{
					_Heading = Heading.backward;
				}
			}
	}
	
	public float AccelerationTime
	{
		// Seconds to go from zero to TopSpeed at the set Acceleration. With the defaults, 2 / 0.2
		// gives 10.
		get { return _TopSpeed / _Acceleration; }
	}

	public float DeccelerationTime
	{
		// Same figure as AccelerationTime. Update multiplies it by the current speed to get the
		// braking distance.
		get { return _TopSpeed / _Acceleration; }
	}
	
	// ---------------------------------------------------------------------
	
	public void ApplySplineTransform()
	{
		if (_PositionSpline != null)
		{
            gameObject.transform.localPosition = _PositionSpline.Sample(_SplinePosition);
        }
		
		if (_OrientationSpline != null)
		{
			float angle = _OrientationSpline.Sample(_SplinePosition);
			
            // Orientation sets the world rotation as a pure Y angle, while position and scale are
            // set in local space.
            gameObject.transform.rotation = Quaternion.Euler(0,angle,0);
		}
		
		if (_ScaleSpline != null)
		{
			float scale = _ScaleSpline.Sample(_SplinePosition);

			gameObject.transform.localScale = new Vector3(scale, scale, scale);
		}
		
		if (_OpacitySpline != null)
		{
			Color newColor = Color.white;
			float opacity = _OpacitySpline.Sample(_SplinePosition);
			Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
			
			foreach (Renderer r in renderers)
			{
				// Only the alpha of each renderer material's _Color is replaced, and its RGB is
				// kept.
				newColor = r.material.GetColor("_Color");
				newColor.a = opacity;
				r.material.SetColor("_Color", newColor);
			}
			
		}		
	}
	
	// ---------------------------------------------------------------------
	
	public void Update()
	{
		if (_Heading != Heading.stopped)
		{
			float abs = Mathf.Abs(_TargetPosition - _SplinePosition);

			// Braking starts once the remaining distance is at most DeccelerationTime times the
			// current speed. With the defaults at speed 2, that is 10 × 2 = 20 units before the
			// target.
			if (abs <= DeccelerationTime * _Speed)
			{
				_Speed -= (_Acceleration * Time.deltaTime);
				if (_Speed < 0)
				{
					_Speed = 0;
					_Heading = Heading.stopped;
				}
			}
			else if (_Speed < _TopSpeed)
			{
				_Speed += (_Acceleration * Time.deltaTime);
				if (_Speed > _TopSpeed)
				{
					_Speed = _TopSpeed;
				}
			}
			
			// Casting the heading gives +1, -1 or 0, so this single line moves forward, backward
			// or not at all.
			_SplinePosition += _Speed * Time.deltaTime * (int)_Heading; 

			if (_TargetPosition == _SplinePosition)
			{
				_Speed = 0;
				_Heading = Heading.stopped;
			}

			// Passing the target in the current direction clamps the position to it and stops.
			if (_Heading == Heading.backward)
			{
				if (_TargetPosition > _SplinePosition)
				{
					_SplinePosition = _TargetPosition;
					_Speed = 0;
					_Heading = Heading.stopped;
				}
			}
			else if (_Heading == Heading.forward)
			{
				if (_TargetPosition < _SplinePosition)
				{
					_SplinePosition = _TargetPosition;
					_Speed = 0;
					_Heading = Heading.stopped;
				}
				
			}
			else if (_Heading == Heading.stopped)
			{
				// Reached when braking pushed the speed below zero above, so a stop caused by
				// braking always lands exactly on the target.
				_SplinePosition = _TargetPosition;
			}
			
			ApplySplineTransform();
		}
	}

	// ---------------------------------------------------------------------

	public enum Heading {
		backward = -1,
		stopped = 0,
		forward = 1
	}
}
