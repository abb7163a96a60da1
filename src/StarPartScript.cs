using UnityEngine;

public class StarPartScript : MonoBehaviour {

	float deathTime;

	/// <summary>
	/// The star effect removes itself delay seconds after this call.
	/// </summary>
	public void SetDeath(float delay)
	{
		deathTime = Time.time + delay;
	}

	// Update is called once per frame
	void Update () {
		if (Time.time > deathTime && deathTime > 0)
		{
			Destroy(gameObject);
		}
	}
}
