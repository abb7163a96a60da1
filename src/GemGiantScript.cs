/*
 * Makes a pickup that turns a touching player giant. It swings about its z axis while a detached
 * background tile spins and pulses. Ang sweeps between about -30 and 30 degrees at 40 degrees per
 * second, so one full cycle takes about 3 seconds.
 */
using UnityEngine;

public class GemGiantScript : MonoBehaviour {

public GameObject BGTile;
	float Ang;
bool Pos = true;

	// Use this for initialization
	void Start () {
// The tile is moved to the gem's parent so it does not follow the gem's rotation, which is why it
// needs its own Destroy on pickup.
BGTile.transform.SetParent(transform.parent);
	}
	void OnTriggerEnter(Collider gameCollider)
	{
		if (!gameCollider.isTrigger )
		{
			ThirdPersonController control = gameCollider.GetComponent<ThirdPersonController>();

			if (control != null)
			{

				control.BecomeGiant();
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
transform.rotation = Quaternion.Euler(30,0,Ang);
BGTile.transform.Rotate(0,40 * Time.deltaTime,0);

		// The step is not scaled by time. At Ang 30, each frame adds 0.005 on every axis, and
		// negative angles shrink the tile.
		BGTile.transform.localScale += Vector3.one * Ang / 6000;
	}
}
