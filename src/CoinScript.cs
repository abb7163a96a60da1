/*
 * A pooled coin spins and homes toward the avatar after entering a trigger named MagnetArea. When
 * the player's solid collider touches it, it spawns stars, deactivates and detaches itself, and
 * adds one coin, or two with a top hat.
 */
using UnityEngine;

public class CoinScript : MonoBehaviour {

    GameObject Dest;
    void OnEnable()
    {
        // Clears the magnet target so a reused coin does not keep homing.
        Dest = null;
    }

    void OnTriggerEnter(Collider gameCollider)
    {
        if (!gameCollider.isTrigger)
        {
            ThirdPersonController tco;

            tco = gameCollider.GetComponent<ThirdPersonController>();
            if (tco != null)
            {
                GameObject star;
                star = Instantiate(Resources.Load ("StarPartSystem")) as GameObject;
                star.transform.localScale = Vector3.one * 0.2f;

                star.transform.position = transform.position;
                gameObject.SetActive(false);
                gameObject.transform.SetParent(null);
                GameRoot.Instance.SND.PlayCoinSound();
                GameRoot.Instance.Game.IncreaseCoins();
                if (tco.hasTopHat)
                {
                    //Coins x2!
                    GameRoot.Instance.SND.PlayCoinSound();
                    GameRoot.Instance.Game.IncreaseCoins();
                }
            }
        }
        else
        {
            if (gameCollider.name == "MagnetArea")
                Dest = GameRoot.Instance.Avatar;

        }
    }
    // Update is called once per frame
    void Update () {

        if (Dest != null)
            transform.position = Vector3.MoveTowards(transform.position, Dest.transform.position, 2f * Time.deltaTime);
        transform.Rotate(0, 0, 40 * Time.deltaTime);
    }
}
