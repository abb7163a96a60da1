/*
 * Spins its parent at 10 degrees per second and destroys itself when a solid collider with a
 * ThirdPersonController touches it. It needs a parent transform.
 */
using UnityEngine;

public class GemScript : MonoBehaviour {

	void OnTriggerEnter(Collider gameCollider)
	{
		if (!gameCollider.isTrigger )
		{
			ThirdPersonController control = gameCollider.GetComponent<ThirdPersonController>();

			if (control != null)
			{

				Destroy(this.gameObject);
			}
		}
	}
	// Update is called once per frame
	void Update () {
	
		transform.parent.transform.Rotate(0,10 * Time.deltaTime,0);
	
	}
}
