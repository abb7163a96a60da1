/*
 * Shield pickup that swings back and forth and spins a background tile; a solid collider with a
 * ThirdPersonController activates its shield and removes both objects.
 */
using UnityEngine;

public class ShieldScript : MonoBehaviour 
{
		
	bool Pos=true;
	float Ang;
	public GameObject  BGTile;
	
		
	void Start () 
	{
		// Moving the tile to the shield's parent lets it spin and scale apart from the shield's
		// swing.
		BGTile.transform.SetParent(transform.parent);
	}
	
	
	
	void OnTriggerEnter(Collider gameCollider)
	{
		
		if( ! gameCollider.isTrigger)
		{
			ThirdPersonController FirstPCtrl = gameCollider.GetComponent<ThirdPersonController>();
			
			if( FirstPCtrl != null)
			{
				FirstPCtrl.ActivateShield();
				
				Destroy(BGTile);
				Destroy(this.gameObject);
			}
		}		
	}
	
	void Update()
	{
		if(Pos)
        {
        Ang +=(Time.deltaTime*40);
        }
        else 
        {         
        Ang -=(Time.deltaTime*40);
        }
        
        
        // Reverses at ±30 degrees; at 40 degrees a second, each way takes about 1.5 seconds.
        if(Ang >= 30){
        Pos=false;
        }
        else if(Ang <= -30){
        Pos=true;
        }
        
        this.transform.rotation = Quaternion.Euler(new Vector3(90, 90, Ang));
        BGTile.transform.Rotate(0, 40*Time.deltaTime, 0);
		// The tile grows while the angle is positive and shrinks while it is negative, by Ang/6000
		// each frame.
		BGTile.transform.localScale +=  Vector3.one*(Ang/6000);
      
	}
	
	
}
