/*
 * Runs a top hat pickup that swings on z between about -30° and 30° at 40° per second while its
 * background tile spins and pulses. The first non-trigger collider with a ThirdPersonController
 * that enters activates the top hat and destroys both objects.
 */
using UnityEngine;

public class TopHatScript : MonoBehaviour {

	public GameObject BGTile;
	float Ang;
	bool Pos = true;
	// Use this for initialization
	void Start () {
		// Moving the tile to the hat's parent keeps the hat's swinging rotation from carrying over
		// to it.
		BGTile.transform.SetParent(this.transform.parent);
	}
	
	void OnTriggerEnter(Collider gameCollider)
	{
		if (gameCollider.isTrigger == false) {
			ThirdPersonController controller = gameCollider.GetComponent<ThirdPersonController> ();
			if (controller != null) {

				controller.ActivateTopHat ();
				Destroy (BGTile);
				Destroy (this.gameObject);
			}
		}
	}

	// Update is called once per frame
	void Update () {

		if (Pos == true) {
			Ang += Time.deltaTime * 40f;
		} else {
			Ang -= Time.deltaTime * 40f;
		}

		if (Ang >= 30) {
			Pos = false;
		} else if (Ang <= -30) {
			Pos = true;
		}

		this.transform.rotation = Quaternion.Euler(new Vector3(15f, 180f, Ang)); 
		BGTile.transform.Rotate(0f, 40f * Time.deltaTime, 0f);
		BGTile.transform.localScale += Vector3.one * Ang / 6000f;
	}
}
