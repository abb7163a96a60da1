/*
 * Drives one pooled cloud particle. Start hides it at scale zero, Recycle starts a lifetime of at
 * most 1 second, and Update shrinks the particle linearly until that time runs out.
 */
using UnityEngine;

public class JumpParticuleScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
		ready = false;
		gameObject.transform.localScale = Vector3.zero;
		gameObject.transform.rotation = Quaternion.Euler (new Vector3 (90, 90, 0));
	}


	float LifeUntil;
	float ScaleAtBirth = 1;
	bool ready = false;
	public void Recycle(float life,float Scale_Coef)
	{
		LifeUntil = Time.time + Mathf.Min(life,1);
		ready = true;
		ScaleAtBirth = 1f  * Scale_Coef;

	}

	// Update is called once per frame
	void Update () {
	
		if (ready) {


			float rest = LifeUntil - Time.time;
			if (rest <= 0) {
				ready = false;
			} else {
			// With Scale_Coef 2 and 0.8 seconds left, the scale is 2 × 0.08 = 0.16, falling toward
			// 0. When rest reaches 0, the last size stays.
			gameObject.transform.localScale = Vector3.one * ScaleAtBirth  * (rest / 10f);
		
		}
		}

	}
}
