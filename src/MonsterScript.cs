using UnityEngine;

public class MonsterScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnTriggerEnter(Collider gameCollider)
	{
		// Destroys anything entering the trigger, including other triggers, unless it is tagged
		// "Monster".
		if (gameCollider.gameObject.tag != "Monster")
		Destroy(gameCollider.gameObject);
	}
}
