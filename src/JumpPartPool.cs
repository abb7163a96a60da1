/*
 * Keeps a fixed ring of 100 "cloud" particle objects and reuses them for jump, wall-slide and
 * trail effects. Each use takes the front object, restarts it through JumpParticuleScript.Recycle,
 * places it and appends it to the end. The count stays 100, and the object emitted longest ago is
 * reused first. Start builds the list, so the public methods need Start to have run.
 */
using UnityEngine;
using System.Collections.Generic;

public class JumpPartPool : MonoBehaviour {

	List<GameObject> JumpPartsPool;
float lastWallSlide;
	// Use this for initialization
	void Start () {
		
		JumpPartsPool = new List<GameObject>();

		for (int i = 0; i < 100; i++) {

			AddJumpPartToPool();

		}
	}

	void AddJumpPartToPool()
	{

	GameObject obj = Instantiate(Resources.Load("cloud")) as GameObject;
		obj.transform.localScale = Vector3.one;
		obj.transform.position = Vector3.zero;
		obj.transform.localPosition = Vector3.zero;
		
		JumpPartsPool.Add(obj);
	}

	public void BulletTrailPart(float Scale_Coef,Vector3 pos)
	{


		if (JumpPartsPool.Count > 0) {
			
			GameObject obj = JumpPartsPool [0];
			JumpPartsPool.RemoveAt (0);

			// Recycle caps this 2 to 4.5 second lifetime at 1 second.
			obj.GetComponent<JumpParticuleScript>().Recycle(Random.Range(2f,4.5f),Scale_Coef);

			obj.transform.localPosition = pos;
			
			JumpPartsPool.Insert (JumpPartsPool.Count, obj);

		}

	}


	public void UseWallSlideJumpPart(float Scale_Coef)
	{

		// Allows at most one particle per 0.05 seconds; the timestamp updates only when a call
		// gets through.
		if (lastWallSlide + 0.05f < Time.time)
		{

		if (JumpPartsPool.Count > 0) {

			GameObject obj = JumpPartsPool [0];
			JumpPartsPool.RemoveAt (0);
			
			obj.GetComponent<JumpParticuleScript>().Recycle(Random.Range(0.5f,1f),Scale_Coef);
			
			obj.transform.localPosition = GameRoot.Instance.Avatar.transform.position + new Vector3(Random.Range(-0.05f, 0.05f), Random.Range(-0.05f * Scale_Coef,0.05f * Scale_Coef), Random.Range(-0.05f  * Scale_Coef, 0.05f * Scale_Coef));
			
			JumpPartsPool.Insert (JumpPartsPool.Count, obj);


		}

		lastWallSlide = Time.time;
		}

	}








	public void UseJumpPart(float Scale_Coef)
	{
		for (int i = 0; i < 5; i++) {

		if (JumpPartsPool.Count > 0) {
			
			GameObject obj = JumpPartsPool [0];
			JumpPartsPool.RemoveAt (0);
			
			obj.GetComponent<JumpParticuleScript>().Recycle(Random.Range(0.5f,1f),Scale_Coef);
			
			// The offset is ±0.05 on x and ±0.05 times Scale_Coef on y and z. With Scale_Coef 2,
			// the five clouds spread ±0.1 vertically and in depth.
			obj.transform.localPosition = GameRoot.Instance.Avatar.transform.position + new Vector3(Random.Range(-0.05f, 0.05f), Random.Range(-0.05f * Scale_Coef,0.05f * Scale_Coef), Random.Range(-0.05f  * Scale_Coef, 0.05f * Scale_Coef));
			
			JumpPartsPool.Insert (JumpPartsPool.Count, obj);
		}

			}
	}


}
