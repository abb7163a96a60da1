/*
 * Fires a bullet at a fixed random interval of 1.5 to 7.5 s, picked on enable. Once the shared
 * list holds more than 128 bullets, it reuses the oldest one; otherwise it loads a new bullet.
 */
using UnityEngine;

public class CanonScript : MonoBehaviour {

    float NextShot;
    float ShotDelay;

    void OnEnable()
    {
        ShotDelay = Random.Range(1.5f, 7.5f);
        NextShot = Time.time + ShotDelay;
    }

    // Use this for initialization
    void Start () {

        
        ShotDelay = Random.Range(1.5f, 7.5f);
        NextShot = Time.time + ShotDelay;
	
	}
	
	// Update is called once per frame
	void Update () {

        if (Time.time > NextShot)
        {

            GameObject Bullet;
            if (GameRoot.Instance.Flz.L_Bullets.Count > 128)
            {
                Bullet = GameRoot.Instance.Flz.L_Bullets[0];
                GameRoot.Instance.Flz.L_Bullets.RemoveAt(0);
            }
            else
            {
                Bullet = Instantiate(Resources.Load("Bullet")) as GameObject;
            }


            Bullet.name = "Bullet";
            Bullet.transform.SetParent(null);
            Bullet.transform.position = transform.position;

            Bullet.transform.localScale = Vector3.one * 0.2f;
            float z = 90.0f;
            // A cannon whose yaw rounds to 90 gives the bullet z 90, and any other cannon gives
            // 270. BulletScript reads this to pick the side a knocked bullet slides to.
            if (Mathf.Round(transform.rotation.eulerAngles.y) != 90)
                z = 270.0f;
            Bullet.transform.rotation = Quaternion.Euler(0, 270, z);
            Bullet.SetActive(true);

            // Appending keeps the list oldest first for the reuse above.
            GameRoot.Instance.Flz.L_Bullets.Insert(GameRoot.Instance.Flz.L_Bullets.Count, Bullet);

            NextShot = Time.time + ShotDelay;
        }


    }
}
