/*
 * Moves Block at 0.3 units per second around a closed loop of points set around this object's
 * position. Init picks the path from the first set flag, sets the walking direction and advances
 * the block by startWithDist, so blocks can start at different spots. Update then feeds each
 * frame's distance to Move. Init runs from Start only when autoInit is set; otherwise another
 * script must call it.
 */
using System.Collections.Generic;
using UnityEngine;

public class MovingBlockTypeA : MonoBehaviour {

public float startWithDist;
public GameObject Block;

public bool reverse;

List<Vector3> PTs;
	int currentPoint;

	float speed = 0.3f;

public bool RectPathA;
public bool RectPathB;

public bool VerticalPathA;
public bool VerticalPathB;

public bool autoInit;

	// Use this for initialization
	void Start () {

		Block.transform.position = Vector3.zero;
		Block.transform.localPosition = Vector3.zero;

		if (autoInit){
			Init();
		}
	}

	public void Init()
	{

		if (PTs != null)
		{
			PTs.Clear();
		}
		else
		{
		PTs = new List<Vector3>();
		}


		// At least one flag must be set, or PTs stays empty and Move's indexing throws.
		// RectPathA's loop is 1.6 + 0.6 + 1.6 + 0.6 = 4.4 units, about 14.7 seconds per lap.
		if (RectPathA)
		{
		PTs.Add(transform.position + new Vector3(0,0,0) );
		
		PTs.Add(transform.position + new Vector3(0,0,1.6f) );

		PTs.Add(transform.position + new Vector3(0,0.6f,1.6f) );

		PTs.Add(transform.position + new Vector3(0,0.6f,0) );



		}
		else
		if (RectPathB)
		{
		PTs.Add(transform.position + new Vector3(0,0,0) );
		
		PTs.Add(transform.position + new Vector3(0,0,0.6f) );

		PTs.Add(transform.position + new Vector3(0,0.6f,0.6f) );

		PTs.Add(transform.position + new Vector3(0,0.6f,0) );
		}
		else
		if (VerticalPathA)
		{
		PTs.Add(transform.position + new Vector3(0,0f,0) );

		PTs.Add(transform.position + new Vector3(0,0.4f,0) );
		}
		else
		if (VerticalPathB)
		{
		PTs.Add(transform.position + new Vector3(0,0f,0) );

		PTs.Add(transform.position + new Vector3(0,0.8f,0) );
		}

		
		// With reverse set, the block heads for point 0 and walks forward through the list;
		// otherwise it heads for the last point and walks backward.
		if (reverse)
		{
		currentPoint = 0;
		}
		else
		{
			currentPoint = PTs.Count - 1;
			
		}

		Move(startWithDist);
		// Cleared so a later Init, such as the recovery in Move, does not apply the offset again.
		startWithDist = 0;

		started = true;

	}

	bool started;


	void GetNextPT()
	{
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


	void Move(float mv)
	{

// Move spends mv leg by leg. With RectPathA and reverse set, and the block at point 0, mv 2 uses 0
// on the first leg and 1.6 reaching (0,0,1.6). The remaining 0.4 then goes up toward (0,0.6,1.6).
float dist = Vector3.Distance(Block.transform.position,PTs[currentPoint]);


		// Being over 3 units from the target means the points no longer match this object's
		// position, so they are rebuilt around where it is now.
		if (dist > 3) //things gone wrong so let's retart
		{
			Init();
			dist = Vector3.Distance(Block.transform.position,PTs[currentPoint]);

		}

		while (mv > 0)
		{

			if (dist >= mv)
		{
			Block.transform.position = Vector3.MoveTowards(Block.transform.position,PTs[currentPoint],mv);		
			mv = 0;
		}
		else
		{			
			Block.transform.position = Vector3.MoveTowards(Block.transform.position,PTs[currentPoint],dist);		
			mv -= dist;
			GetNextPT();
			dist = Vector3.Distance(Block.transform.position,PTs[currentPoint]);
		}


		}

	}

	// Update is called once per frame
	void Update () {

if (started)
{

float mv = Time.deltaTime * speed;
	Move(mv);
	
}

	}
}
