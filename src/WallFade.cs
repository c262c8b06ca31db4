/*
 * Plays the "Fade" animation once when the player moves beyond 10 units and "Appear" once on
 * return, with RunFade recording which was played last.
 */
using UnityEngine;

public class WallFade : MonoBehaviour {
    public GameObject Player;
    public GameObject Wall;
    private int RunFade;

    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (PlayerController.Instance != null)
        {
            float distance = Vector3.Distance(PlayerController.Instance.position, transform.position);
            // At exactly 10, neither branch fires.
            if (distance > 10 && RunFade == 0)
            {
                GetComponent<Animation>().Play("Fade");
                RunFade = 1;
            }

            if (distance < 10 && RunFade == 1)
            {
                GetComponent<Animation>().Play("Appear");
                RunFade = 0;
            }
        }

    }
}
