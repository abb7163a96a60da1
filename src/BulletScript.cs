/*
 * A pooled cannon bullet plays a hydraulic sound scaled by its height from the avatar, then waits
 * 1.5 s. It then moves along its negative up axis at one unit per second for 3 s, leaving trail
 * parts. Touching the player kills the player unless the player is invincible; in that case Dead
 * knocks the bullet sideways for its last second with collider and trail off.
 */
using UnityEngine;

public class BulletScript : MonoBehaviour {

    float StartIn;
    bool started;
    float Death;
    bool falling;
    float MultDown = -1;
    bool deactivateBullet = false;
    float latestPartCalledat;

    void OnEnable()
    {
        deactivateBullet = false;
        StartIn = 0;
        started = false;
        Death = 0;
        falling = false;
        MultDown = -1;
        GetComponent<Collider>().enabled = true;
        GetComponent<TrailRenderer>().enabled = true;
        Start();
    }
	// Use this for initialization
	void Start () {
        // The engine runs Start once more after the first OnEnable, which has run it already.
        if (StartIn > 0)
            return;
        GameRoot.Instance.SND.PlayHydraulicSound(Mathf.Abs(transform.position.y - GameRoot.Instance.Avatar.transform.position.y));
        StartIn = Time.time + 1.5f;
        // Compared after rounding with the 270 that CanonScript sets, as the angle reads back with
        // float error. It decides which way a knocked bullet slides: +1 for 270, -1 otherwise.
        if (Mathf.Round(transform.rotation.eulerAngles.z) == 270)
        {
            MultDown = 1;
        }   
        // Starts the bullet 0.1 units along its travel direction.
        transform.position += transform.up * -0.1f;
    }
	
	// Update is called once per frame
	void Update () {


        if  (deactivateBullet) {
            GetComponent<Collider>().enabled = false;
            GetComponent<TrailRenderer>().enabled = false;
        }
        if (!started && Time.time > StartIn)
        {
            started = true;
            // Lifetime counts from the start of motion, so a bullet stays active about 4.5 s in
            // all.
            Death = Time.time + 3;

        }

        if (started)
        {
            if (Death < Time.time)
            {
                gameObject.SetActive(false);
            }
            else if (!falling)
            {
                // Trail parts are dropped at most once every 0.1 s, whatever the frame rate.
                if (latestPartCalledat < Time.time - 0.1f)
                {
                    GameRoot.Instance.JumpPool.BulletTrailPart(0.5f, transform.position + new Vector3(-0.05f,0,0));
                    latestPartCalledat = Time.time;
                }
                transform.position += transform.up * Time.deltaTime * -1;
            }
            else
            {
                // A knocked bullet slides along its right axis at 2 units per second, on the side
                // chosen by MultDown.
                transform.position += transform.right * Time.deltaTime * 2 * MultDown;
            }
        }
    }

    public void Dead()
    {
        Death = Time.time + 1;
        falling = true;
        deactivateBullet = true;
    }

    public void RemoveFromScene()
    {
        gameObject.SetActive(false);
    }

    void OnTriggerStay(Collider gameCollider)
    {

        // Only solid colliders carrying a ThirdPersonController count, and a knocked bullet is
        // harmless.
        if (!falling && !gameCollider.isTrigger)
        {

            ThirdPersonController tco;

            tco = gameCollider.GetComponent<ThirdPersonController>();
            if (tco != null)
            {
                if (tco.Invincible())
                {
                    Dead();
                }
                else
                {

                    tco.Die();
                }
            }
            
        }
      
    }
}
