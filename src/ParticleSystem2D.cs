/*
 * Emits Part2D particles at a fixed interval while active. Every frame it ages, drifts and grows
 * each live particle and destroys those whose life has run out. StartGeneration and StopGeneration
 * only switch emission, so live particles finish their lifetime. StopGenerationAndKillAllParticles
 * also removes them at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class ParticleSystem2D : MonoBehaviour {

	public bool	Active;
	public bool	AutoStart;
	public bool	RotateColors;
	
	public float	GenerationRate;
	public float	SizeAtBirth;
	public float	SizeModifier;
	public float	AngleMin;
	public float	AngleMax;
	public float	AlphaAtStart;
	public float	AlphaModifier;
	public float	PositionXAVG;
	public float	PositionZAVG;
	public float	XModifier;
	public float	ZModifier;
	public float 	LifeTime;
	public float 	LifeTimeAVG;
	public bool		isNotInGui;
	public float 	StopAfterXSec;
	
	private float	EndAt;
	private bool 	ShouldStopAfterXSec;
	
	public GameObject PartParentObject;
	private List<Part2D> Parts;
	public Image ImgRef;
	private float next;
	public float Color_H;
	// Use this for initialization
	void Start () 
	{
		Parts = new List<Part2D>();
		if(AutoStart)
		{
			StartGeneration();
		}
		 
	}
	
	public void StartGeneration()
	{
		Active = true;						
					
		// A positive StopAfterXSec makes emission stop by itself that many seconds after starting.
		if(StopAfterXSec>0)
		{
			EndAt = Time.time+StopAfterXSec;
			ShouldStopAfterXSec = true;
		}
	}
	
	public void StopGeneration()
	{
		Active = false;						
		ShouldStopAfterXSec = false;
	}
	
	public void StopGenerationAndKillAllParticles()
	{
		Active = false;	
		// Parts is created in Start; the check covers a call made before that.
		if(Parts!=null)
		{
			for (int i = 0; i < Parts.Count; i++) 
			{
				Part2D Pa = Parts[i];
				Destroy(Pa.pImg);
				Destroy(Pa.PartObj);
				// Removing at i and stepping back keeps the following particle from being skipped.
				Parts.RemoveAt(i);	
				i--;						
			}
						
		}
		ShouldStopAfterXSec = false;
	}
	// Update is called once per frame
	void Update () 
	{
		
		if(Active)
		{
			if(ShouldStopAfterXSec)
				if(EndAt < Time.time)
					StopGeneration();
			
			// At most one particle per frame, so a GenerationRate shorter than a frame still
			// yields one per frame.
			if(Time.time > next)
			{
				GenerateOnePart();				
			}
		}
		
		for (int i = 0; i < Parts.Count; i++) 
		{
			Part2D Pa = Parts[i];
			Pa.Life-=Time.deltaTime;
			if(Pa.Life <= 0)//NO LONGER ALIVE
			{				
				Destroy(Pa.pImg);
				Destroy(Pa.PartObj);
				Parts.RemoveAt(i);	
				i--;			
			}
			else
			{
				// Drift and growth are per second; XModifier 10 moves a particle 10 units a second
				// along its local x.
				Pa.pImg.rectTransform.localPosition += new Vector3(XModifier*Time.deltaTime, ZModifier*Time.deltaTime, 0);
				Pa.pImg.rectTransform.localScale += Vector3.one*SizeModifier*Time.deltaTime;
			}
		}
	}
	
	void GenerateOnePart()
	{
		
			if(RotateColors) 
			{
				// Hue steps 0.05 per particle and wraps past 1, so 0.98 becomes 1.03, then 0.03.
				Color_H += 0.05f;
				while(Color_H>1)
					Color_H--;
			}			
			next = Time.time+GenerationRate;
			Part2D Pa = new Part2D(this);
			Parts.Add(Pa);
				
			// Fades the alpha toward AlphaModifier over the particle's whole lifetime.
			Pa.pImg.CrossFadeAlpha(AlphaModifier, Pa.Life, false);
		
	}
	
}
