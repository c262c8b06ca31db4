// Stand-in for the iTween plug-in: the static calls add a tween component to their target, which each frame moves, rotates, scales or interpolates a value (or a sound's volume) by the eased share of Time.deltaTime and sends the named callbacks.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
		easeInOutQuart,
		easeOutElastic
	}

	public enum LoopType
	{
		none,
		loop
	}

	public delegate void OnCallback();

	/// <summary>
	/// The argument sets of the tweens not yet finished, newest first. A new tween component takes
	/// the first set that names its object and no component yet.
	/// </summary>
	public static List<Hashtable> tweens = new List<Hashtable>();

	// Called after each frame's step, and when the tween completes.
	public OnCallback mCallback;
	public OnCallback mCompleteCallback;

	protected string type;
	protected string method;
	protected float time;
	protected float delay;
	protected float runningTime;
	protected float percentage;
	protected bool isRunning;
	protected EaseType easeType;
	protected LoopType loopType;
	protected Vector3[] vector3s;
	protected float[] floats;
	protected Hashtable tweenArguments;

	private bool mStarted;
	private AudioSource mAudioSource;

	#region Static calls

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	// "from", "to", "onupdate" (sent the value)
	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "value", "to");
	}

	// "position", or "path" (points passed in order)
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "move", "to");
	}

	// "amount", in world space
	public static void MoveBy(GameObject target, Hashtable args)
	{
		Launch(target, args, "move", "by");
	}

	// "rotation" (euler angles), the shorter way round
	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "rotate", "to");
	}

	// "amount" or "x"/"y"/"z", in full turns
	public static void RotateBy(GameObject target, Hashtable args)
	{
		Launch(target, args, "rotate", "by");
	}

	// "amount" or "x"/"y"/"z", in degrees
	public static void RotateAdd(GameObject target, Hashtable args)
	{
		Launch(target, args, "rotate", "add");
	}

	// "volume" of the object's AudioSource (or of "audiosource")
	public static void AudioTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "audio", "to");
	}

	/// <summary>
	/// One step toward "position", closing the share of the distance that Time.deltaTime is of
	/// "time"; called each frame.
	/// </summary>
	public static void MoveUpdate(GameObject target, Hashtable args)
	{
		args = CleanArgs(args);
		if (!args.Contains("position"))
		{
			return;
		}
		Transform transform = target.transform;
		transform.position = transform.position + ((Vector3)args["position"] - transform.position) * Step(Number(args, "time", 1f));
	}

	/// <summary>
	/// One step toward the euler angles, the shorter way round, like MoveUpdate.
	/// </summary>
	public static void RotateUpdate(GameObject target, Vector3 rotation, float time)
	{
		Transform transform = target.transform;
		Vector3 from = transform.eulerAngles;
		transform.eulerAngles = from + AngleDelta(from, rotation) * Step(time);
	}

	public static void StopByName(string name)
	{
		foreach (Hashtable args in tweens.ToArray())
		{
			if (Equals(args["name"], name))
			{
				Dispose(args);
			}
		}
	}

	public static string GenerateID()
	{
		return Guid.NewGuid().ToString();
	}

	/// <summary>
	/// A copy with the keys in lower case and whole or double numbers made floats.
	/// </summary>
	public static Hashtable CleanArgs(Hashtable args)
	{
		Hashtable clean = new Hashtable(args.Count);
		foreach (DictionaryEntry entry in args)
		{
			object value = entry.Value;
			if (value is int || value is long || value is double)
			{
				value = Convert.ToSingle(value);
			}
			string key = entry.Key as string;
			clean[key != null ? key.ToLowerInvariant() : entry.Key] = value;
		}
		return clean;
	}

	private static void Launch(GameObject target, Hashtable args, string type, string method)
	{
		args = CleanArgs(args);
		args["type"] = type;
		args["method"] = method;
		args["id"] = GenerateID();
		args["target"] = target;
		// A new tween replaces a running one of the same name on the same object.
		if (args.Contains("name"))
		{
			foreach (Hashtable other in tweens.ToArray())
			{
				if (other["target"] == (object)target && Equals(other["name"], args["name"]))
				{
					Dispose(other);
				}
			}
		}
		tweens.Insert(0, args);
		target.AddComponent<iTween>();
	}

	private static void Dispose(Hashtable args)
	{
		tweens.Remove(args);
		iTween tween = args["tween"] as iTween;
		if (tween != null)
		{
			tween.tweenArguments = null;
			tween.isRunning = false;
			Destroy(tween);
		}
	}

	#endregion

	#region Component

	protected void Awake()
	{
		foreach (Hashtable args in tweens)
		{
			if (args["target"] == (object)gameObject && !args.Contains("tween"))
			{
				tweenArguments = args;
				break;
			}
		}
		if (tweenArguments == null)
		{
			return;
		}
		tweenArguments["tween"] = this;
		type = (string)tweenArguments["type"];
		method = (string)tweenArguments["method"];
		time = Number(tweenArguments, "time", 1f);
		delay = Number(tweenArguments, "delay", 0f);
		easeType = Option(tweenArguments["easetype"], EaseType.linear);
		loopType = Option(tweenArguments["looptype"], LoopType.none);
	}

	protected void Update()
	{
		if (tweenArguments == null)
		{
			return;
		}
		if (!mStarted)
		{
			runningTime += Time.deltaTime;
			if (runningTime < delay)
			{
				return;
			}
			mStarted = true;
			runningTime = 0f;
			GenerateTargets();
			isRunning = true;
			SendCallback("onstart", null);
		}
		if (!isRunning)
		{
			return;
		}

		runningTime += Time.deltaTime;
		percentage = time > 0f ? Math.Min(percentage + Time.deltaTime / time, 1f) : 1f;
		apply();
		if (mCallback != null)
		{
			mCallback();
		}
		SendCallback("onupdate", type == "value" ? (object)floats[2] : null);

		if (percentage < 1f || tweenArguments == null)
		{
			return;
		}
		if (loopType == LoopType.loop)
		{
			percentage = 0f;
			runningTime = 0f;
			return;
		}
		TweenComplete();
	}

	protected void OnDestroy()
	{
		tweens.Remove(tweenArguments);
	}

	protected virtual void TweenComplete()
	{
		isRunning = false;
		tweens.Remove(tweenArguments);
		if (mCompleteCallback != null)
		{
			mCompleteCallback();
		}
		SendCallback("oncomplete", null);
		Destroy(this);
	}

	/// <summary>
	/// Takes the start from the object as it is now; the end from the arguments.
	/// </summary>
	private void GenerateTargets()
	{
		switch (type)
		{
			case "value":
				floats = new float[] { Number(tweenArguments, "from", 0f), Number(tweenArguments, "to", 0f), Number(tweenArguments, "from", 0f) };
				break;
			case "audio":
				mAudioSource = tweenArguments["audiosource"] as AudioSource;
				if (mAudioSource == null)
				{
					mAudioSource = GetComponent<AudioSource>();
				}
				float volume = mAudioSource != null ? mAudioSource.volume : 0f;
				floats = new float[] { volume, Number(tweenArguments, "volume", volume), volume };
				break;
			case "move":
				Vector3 position = transform.position;
				Vector3[] path = tweenArguments["path"] as Vector3[];
				if (method == "by")
				{
					vector3s = new Vector3[] { position, position + (Vector3)tweenArguments["amount"] };
				}
				else if (path != null)
				{
					vector3s = new Vector3[path.Length + 1];
					vector3s[0] = position;
					path.CopyTo(vector3s, 1);
				}
				else
				{
					vector3s = new Vector3[] { position, (Vector3)tweenArguments["position"] };
				}
				break;
			case "rotate":
				Vector3 angles = transform.eulerAngles;
				if (method == "to")
				{
					vector3s = new Vector3[] { angles, angles + AngleDelta(angles, (Vector3)tweenArguments["rotation"]) };
				}
				else
				{
					Vector3 amount = tweenArguments.Contains("amount") ? (Vector3)tweenArguments["amount"] : new Vector3(Number(tweenArguments, "x", 0f), Number(tweenArguments, "y", 0f), Number(tweenArguments, "z", 0f));
					vector3s = new Vector3[] { angles, angles + amount * (method == "by" ? 360f : 1f) };
				}
				break;
			case "scale":
				GenerateScaleToTargets();
				break;
		}
	}

	protected virtual void GenerateScaleToTargets()
	{
		vector3s = new Vector3[] { transform.localScale, (Vector3)tweenArguments["scale"] };
	}

	/// <summary>
	/// Sets the object to the eased point at the current percentage.
	/// </summary>
	protected void apply()
	{
		float eased = Ease(easeType, percentage);
		switch (type)
		{
			case "value":
				floats[2] = floats[0] + (floats[1] - floats[0]) * eased;
				break;
			case "audio":
				floats[2] = floats[0] + (floats[1] - floats[0]) * eased;
				if (mAudioSource != null)
				{
					mAudioSource.volume = floats[2];
				}
				break;
			case "move":
				transform.position = Along(eased);
				break;
			case "rotate":
				transform.eulerAngles = Along(eased);
				break;
			case "scale":
				transform.localScale = Along(eased);
				break;
		}
	}

	/// <summary>
	/// The point at the eased share of the way: between the two ends (overshooting with elastic
	/// easing), or along a path of equal legs.
	/// </summary>
	private Vector3 Along(float eased)
	{
		int last = vector3s.Length - 1;
		if (last == 1)
		{
			return vector3s[0] + (vector3s[1] - vector3s[0]) * eased;
		}
		float at = Math.Max(0f, Math.Min(eased, 1f)) * last;
		int leg = Math.Min((int)at, last - 1);
		return vector3s[leg] + (vector3s[leg + 1] - vector3s[leg]) * (at - leg);
	}

	private void SendCallback(string kind, object value)
	{
		if (tweenArguments == null || !tweenArguments.Contains(kind))
		{
			return;
		}
		GameObject receiver = tweenArguments[kind + "target"] as GameObject;
		if (receiver == null)
		{
			receiver = gameObject;
		}
		if (tweenArguments.Contains(kind + "params"))
		{
			value = tweenArguments[kind + "params"];
		}
		if (value == null)
		{
			receiver.SendMessage((string)tweenArguments[kind], SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			receiver.SendMessage((string)tweenArguments[kind], value, SendMessageOptions.DontRequireReceiver);
		}
	}

	#endregion

	#region Helpers

	private static float Ease(EaseType ease, float t)
	{
		switch (ease)
		{
			case EaseType.easeInQuad:
				return t * t;
			case EaseType.easeOutQuad:
				return t * (2f - t);
			case EaseType.easeInOutQuad:
				return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case EaseType.easeInOutQuart:
				return t < 0.5f ? 8f * t * t * t * t : 1f - 8f * (float)Math.Pow(1f - t, 4);
			case EaseType.easeOutElastic:
				if (t <= 0f || t >= 1f)
				{
					return t <= 0f ? 0f : 1f;
				}
				return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
			default:
				return t;
		}
	}

	private static float Number(Hashtable args, string key, float fallback)
	{
		return args.Contains(key) ? Convert.ToSingle(args[key]) : fallback;
	}

	// The enum value itself, or its name in any case ("linear", "loop").
	private static T Option<T>(object value, T fallback) where T : struct
	{
		if (value is T)
		{
			return (T)value;
		}
		T parsed;
		return value is string && Enum.TryParse((string)value, true, out parsed) ? parsed : fallback;
	}

	// Per axis, the turn from one angle to the other the shorter way round (-180..180).
	private static Vector3 AngleDelta(Vector3 from, Vector3 to)
	{
		return new Vector3(Turn(from.x, to.x), Turn(from.y, to.y), Turn(from.z, to.z));
	}

	private static float Turn(float from, float to)
	{
		float turn = (to - from) % 360f;
		if (turn > 180f)
		{
			turn -= 360f;
		}
		else if (turn < -180f)
		{
			turn += 360f;
		}
		return turn;
	}

	private static float Step(float time)
	{
		return time > 0f ? Math.Min(Time.deltaTime / time, 1f) : 1f;
	}

	#endregion
}
