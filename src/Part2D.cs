/*
 * Creates one UI image particle for a ParticleSystem2D. It copies sprite, size and, unless hue
 * rotation is on, colour from the system's reference image, and gets a random spin, offset and
 * lifetime. The owning system then ages, moves and destroys it through its public fields.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
public class Part2D {
	
	public GameObject PartObj;
	public float Life;
	public Image pImg;
		
	public Part2D(ParticleSystem2D parent)
	{
		PartObj = new GameObject("transform", typeof(RectTransform));
		PartObj.transform.position = parent.ImgRef.gameObject.transform.parent.transform.position;
		if(parent.PartParentObject==null) 
			PartObj.transform.SetParent(GameObject.Find("Canvas").transform);
		else
			PartObj.transform.SetParent(parent.PartParentObject.transform);
		
		pImg 			= PartObj.AddComponent<Image>();		
		pImg.sprite 	= parent.ImgRef.sprite;
		if(parent.RotateColors) 
			pImg.color = Color.HSVToRGB(parent.Color_H, 1 ,1);
		else
			pImg.color 		= parent.ImgRef.color;
		pImg.rectTransform.sizeDelta = parent.ImgRef.rectTransform.sizeDelta;
		
		pImg.transform.localScale 	= new Vector2(1,1)*parent.SizeAtBirth;
		// Keeps the reference image's y angle and picks a random z angle between AngleMin and
		// AngleMax.
		pImg.transform.rotation 	= Quaternion.Euler(new Vector3(0,parent.ImgRef.transform.rotation.eulerAngles.y,UnityEngine.Random.Range(parent.AngleMin, parent.AngleMax)));
		
		pImg.raycastTarget 			= false;
		
		// Outside the GUI the random spread follows the particle's own rotated up and right axes;
		// inside it, plain screen x and y.
		if(parent.isNotInGui)
		{
			pImg.rectTransform.position = parent.ImgRef.rectTransform.position+
				(pImg.transform.up*UnityEngine.Random.Range(-parent.PositionXAVG,parent.PositionXAVG))+			
				(pImg.transform.right*UnityEngine.Random.Range(-parent.PositionZAVG,parent.PositionZAVG))			
				;
		}
		else
		{
			pImg.rectTransform.position = parent.ImgRef.rectTransform.position+
				new Vector3(UnityEngine.Random.Range(-parent.PositionXAVG,parent.PositionXAVG),UnityEngine.Random.Range(-parent.PositionZAVG,parent.PositionZAVG), 0);
		}
		
		// Life is LifeTime plus or minus up to LifeTimeAVG; for 2 and 0.5 it lands between 1.5 and
		// 2.5 seconds.
		Life 						= parent.LifeTime+UnityEngine.Random.Range(-parent.LifeTimeAVG,parent.LifeTimeAVG);
		
		
	}
	
	
}
