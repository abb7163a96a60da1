/*
 * Moves Block between this object's position and 0.4 units above it at 0.3 units per second, about
 * 2.7 seconds per round trip. Start builds the two points, and Update steps toward the current one
 * and switches at arrival.
 */
using System.Collections.Generic;
using UnityEngine;

public class MovingBlockTypeB : MonoBehaviour {

public GameObject Block;

public bool reverse;

List<Vector3> PTs;
	int currentPoint;

	float speed = 0.3f;

	// Use this for initialization
	void Start () {

		if (PTs != null)
		{
			PTs.Clear();
		}
		else
		{
		PTs = new List<Vector3>();
		}
		PTs.Add(transform.position + new Vector3(0,0,0) );
		
		PTs.Add(transform.position + new Vector3(0,0.4f,0) );
		


		
	}


	void GetNextPT()
	{
		// With two points, both branches alternate between index 0 and 1.
		if (reverse)
		{
			currentPoint ++;

			if (currentPoint >= PTs.Count)
			{
				currentPoint = 0;
			}
		}
		else
		{
			currentPoint --;
			
			if (currentPoint < 0)
			{
				currentPoint = PTs.Count - 1;
			}
		}
		
	}

	// Update is called once per frame
	void Update () {

		
		float mv = Time.deltaTime * speed;


		float dist = Vector3.Distance(Block.transform.position,PTs[currentPoint]);

		if (dist > 3) //things gone wrong so let's retart
		{
			// Rebuilds the points around this object's current position when the block is over 3
			// units from its target.
			Start();
			dist = Vector3.Distance(Block.transform.position,PTs[currentPoint]);
			
		}

		if (dist >= mv)
		{
			Block.transform.position = Vector3.MoveTowards(Block.transform.position,PTs[currentPoint],mv);		
		}
		else
		{			
			// On overshoot, the block snaps to the point and spends the leftover on the next one.
			// For example, dist 0.002 and mv 0.005 leave 0.003 toward the other point.
			Block.transform.position = Vector3.MoveTowards(Block.transform.position,PTs[currentPoint],dist);		
			GetNextPT();
			 dist = mv - dist;
			Block.transform.position = Vector3.MoveTowards(Block.transform.position,PTs[currentPoint],dist);
		}

	}
}
