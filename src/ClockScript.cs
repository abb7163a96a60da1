/*
 * Swings a clock like a pendulum between -30 and 30 degrees at 40 degrees per second, and spins
 * and pulses a background tile. Both are removed when the player's solid collider touches the
 * clock.
 */
using UnityEngine;

public class ClockScript : MonoBehaviour {
    public GameObject BGTile;
    float Ang;
    bool Pos = true;
    // Use this for initialization
    void Start ()
    {
        // Reparenting to the clock's parent stops the tile from inheriting the swing.
        BGTile.transform.SetParent(transform.parent);
    }

    void OnTriggerEnter(Collider gameCollider)
    {


        if (!gameCollider.isTrigger)
        {
            ThirdPersonController tco;

            tco = gameCollider.GetComponent<ThirdPersonController>();
            if (tco != null)
            {
                Destroy(BGTile);
                Destroy(gameObject);

            }
        }

    }
	// Update is called once per frame
	void Update () {
        if (Pos)
            Ang += Time.deltaTime * 40;
        else
            Ang -= Time.deltaTime * 40;

        if (Ang >= 30)
            Pos = false;
        else if (Ang <= -30)
            Pos = true;

        transform.rotation = Quaternion.Euler(90, 90, Ang);

        BGTile.transform.Rotate(0, 40 * Time.deltaTime, 0);
        // The tile grows while the angle is positive and shrinks while it is negative.
        BGTile.transform.localScale += Vector3.one * Ang / 6000.0f;
    }
}
