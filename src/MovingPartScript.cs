/*
 * Slides this object back and forth along world z between Minz and Maxz at speed units per second.
 * It starts toward Maxz when StartToRight is set.
 */
using UnityEngine;

public class MovingPartScript : MonoBehaviour {



	public float Minz;
	public float Maxz;

	public float speed;

public bool StartToRight;
	bool Dir;
	// Use this for initialization
	void Start () {

if (StartToRight){

Dir = true;
}
else
{
Dir = false;}
	}
	
	// Update is called once per frame
	void Update () {

 Vector3 pos = transform.position;

if (Dir)
{

	if (transform.position.z < Maxz)
	pos.z += Time.deltaTime * speed;

	if (pos.z >= Maxz)
	{
		// Since pos.z is at or past Maxz, this lands exactly on Maxz; for example, 5.03 with Maxz
		// 5 becomes 5, and the direction flips.
		pos.z-= Mathf.Abs(pos.z - Maxz);
		Dir = false;
	}
	
}
else
{
	if (transform.position.z > Minz)
	pos.z -= Time.deltaTime * speed;
	
	if (pos.z <= Minz)
	{
		pos.z+= Mathf.Abs(pos.z - Minz);
		Dir = true;
	}
	
}
transform.position = pos;
}
}
