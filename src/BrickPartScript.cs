using UnityEngine;

public class BrickPartScript : MonoBehaviour {

    float deathTime;
    // Use this for initialization
    void Start ()
    {
        // The fragment destroys itself five seconds after Start.
        deathTime = Time.time + 5f;
    }
    
    // Update is called once per frame
    void Update () {
        if (Time.time >  deathTime && deathTime  > 0)
        {
            Destroy(gameObject);
        }
    }
}
