/*
 * Endless fireworks loop launched from this object. The first LaunchFireworks creates one rocket
 * and a pool of 60 sparkles, and later calls only reset them. The rocket climbs on a random tilt
 * with decaying speed until it is height units above the start. It then hides, and the sparkles
 * fan out from that point, fly and fall. When they slow enough they hide, and the rocket launches
 * again.
 */
using UnityEngine;

public class DRADEVOFireworks : MonoBehaviour {
    [SerializeField]
    public GameObject rocketPrefab;
    [SerializeField]
    public GameObject sparklePrefab;
    public float height = 40;
    GameObject mRocket;
    GameObject[] mLights;
    float mMaxH;
    float mSpeed;
    bool mBlowed;
    // Use this for initialization
    void Start () {
	
	}
	public void LaunchFireworks()
    {
        // Instances are created only once, so repeated calls reuse the same rocket and sparkles.
        if (mRocket == null)
        {
            mRocket = Instantiate(rocketPrefab, transform.position, Quaternion.identity);
            mMaxH = transform.position.y + height;
            mLights = new GameObject[60];
            for(int i = 0; i < 60; i++)
            {
                mLights[i] = Instantiate(sparklePrefab);
            }
        }
        mRocket.transform.position = transform.position;
        mSpeed = 1;
        // The tilt is up to 30 degrees on the x and z axes.
        mRocket.transform.rotation = Quaternion.Euler(Random.Range(-30, 30), 0, Random.Range(-30, 30));
        mBlowed = false;
        mRocket.GetComponent<Renderer>().enabled = true;
    }
	// Update is called once per frame
	void Update () {
        if (mRocket != null)
        {
            if (!mBlowed)
            {
                mRocket.transform.position += mRocket.transform.rotation * Vector3.up * mSpeed;
                // Speed falls 1% per frame, so the total travel is under 100 units; the burst
                // happens only if the tilted path climbs height units before then.
                mSpeed *= 0.99f;
                if (mRocket.transform.position.y > mMaxH)
                {
                    mBlowed = true;
                    mRocket.GetComponent<Renderer>().enabled = false;
                    Vector3 point = mRocket.transform.position;
                    Quaternion angle = mRocket.transform.rotation;
                    int i = 0;
                    // Ten x steps of 36 degrees times six z steps of 60 degrees give one direction
                    // for each of the 60 sparkles.
                    for(int k = 0; k < 10; k++)
                        for (int j = 0; j < 6; j++ )
                        {
                            mLights[i].transform.position = point;
                            mLights[i].transform.rotation = angle * Quaternion.Euler(k * 36, 0, j * 60);
                            mLights[i].GetComponent<Renderer>().enabled = true;
                            i++;
                        }
                    mSpeed = 1;
                }
            }
            else
            {
                for (int i = 0; i < 60;i++)
                    mLights[i].transform.position += mLights[i].transform.rotation * Vector3.up * 2 * mSpeed - new Vector3(0, 0.2f, 0);
                mSpeed *= 0.9f;
                // From 1 at 0.9 per frame, mSpeed first drops below 0.2 after 16 frames (0.9 to
                // the 16th is about 0.185).
                if(mSpeed < 0.2f)
                {
                    for (int i = 0; i < 60; i++)
                        mLights[i].GetComponent<Renderer>().enabled = false;
                    LaunchFireworks();
                }
            }
        }
	}
}
