/*
 * Makes a pickup that activates a touching player's magnet. It swings about its z axis while a
 * detached background tile spins and pulses. Ang sweeps between about -30 and 30 degrees at 40
 * degrees per second, so one cycle takes about 3 seconds.
 */
using UnityEngine;

public class MagnetScript : MonoBehaviour {

public GameObject BGTile;
	float Ang;
bool Pos = true;

	// Use this for initialization
	void Start () {
// The tile is moved to the parent so it does not follow the pickup's rotation, which is why pickup
// destroys it separately.
BGTile.transform.SetParent(transform.parent);
	}
	void OnTriggerEnter(Collider gameCollider)
	{
		if (!gameCollider.isTrigger )
		{
			ThirdPersonController control = gameCollider.GetComponent<ThirdPersonController>();

			if (control != null)
			{

				control.ActivateMagnet();
Destroy(BGTile);
				Destroy(this.gameObject);
}
		}
	}
	// Update is called once per frame
	void Update () {

		if (Pos){


		Ang += Time.deltaTime * 40;
		}
		else
		{
		Ang -= Time.deltaTime * 40;

		}

		if (Ang >= 30)
		{
		Pos = false;
		}
 		else
		if (Ang <= -30)
		{
		Pos = true;
		}
transform.rotation = Quaternion.Euler(90,90,Ang);
BGTile.transform.Rotate(0,40 * Time.deltaTime,0);

		// The step is not scaled by time, so the tile grows while Ang is positive and shrinks
		// while it is negative.
		BGTile.transform.localScale += Vector3.one * Ang / 6000;
	}
}
