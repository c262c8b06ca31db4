/*
 * Shows an integer on up to six digit objects named Digit01 to Digit06 under this object, with
 * Digit01 as the ones place. UpdateCounter only sets publicCount. Update sees the change on a
 * later frame and redraws, and Start draws once after finding the digits.
 */
using UnityEngine;

[AddComponentMenu ("Scripts/LD/Counter Updater")]
public class CounterUpdater : MonoBehaviour
{
	public int publicCount;
	/// <summary>
	/// This is the last value drawn. It starts at 0, so Start draws zero and Update then redraws if
	/// publicCount differs.
	/// </summary>
	private int localCount;
	private GameObject mDigit1;
	private GameObject mDigit2;
	private GameObject mDigit3;
	private GameObject mDigit4;
	private GameObject mDigit5;
	private GameObject mDigit6;
	
	public void UpdateCounter(int count)
	{
		publicCount = count;
	}
	
	private void Start ()
	{
		Transform transform;
		
		// A missing child leaves its digit null, and SetCounterValue then skips it.
		transform = base.transform.FindChild("Digit01");
		if (transform != null)
		{
			mDigit1 = transform.gameObject;
		}
		
		transform = base.transform.FindChild("Digit02");
		if (transform != null)
		{
			mDigit2 = transform.gameObject;
		}
		
		transform = base.transform.FindChild("Digit03");
		if (transform != null)
		{
			mDigit3 = transform.gameObject;
		}
		
		transform = base.transform.FindChild("Digit04");
		if (transform != null)
		{
			mDigit4 = transform.gameObject;
		}
		
		transform = base.transform.FindChild("Digit05");
		if (transform != null)
		{
			mDigit5 = transform.gameObject;
		}
		
		transform = base.transform.FindChild("Digit06");
		if (transform != null)
		{
			mDigit6 = transform.gameObject;
		}
		
        SetCounterValue();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (localCount != publicCount)
		{
			localCount = publicCount;
			
			SetCounterValue();
		}
	}
	
	private void SetCounterValue()
	{
		if (mDigit1 != null)
		{
			SetValue(mDigit1, localCount % 10);	
		}
		
		if (mDigit2 != null)
		{
			// Digit n shows (localCount / 10^(n-1)) % 10. For 4705, the digits from Digit01 up
			// read 5, 0, 7, 4, 0, 0.
			SetValue(mDigit2, (localCount / 10) % 10);	
		}
		
		if (mDigit3 != null)
		{
			SetValue(mDigit3, (localCount / 100) % 10);	
		}
		
		if (mDigit4 != null)
		{
			SetValue(mDigit4, (localCount / 1000) % 10);	
		}
		
		if (mDigit5 != null)
		{
			SetValue(mDigit5, (localCount / 10000) % 10);	
		}
		
		if (mDigit6 != null)
		{
			SetValue(mDigit6, (localCount / 100000) % 10);	
		}
	}
	
	private void SetValue(GameObject item, int value)
	{
		if (item != null)
		{
			// Each digit value shifts the texture 0.09 horizontally, so a 7 gives an offset of
			// 0.63.
			item.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0.09f * value, 0);
		}
	}

}
