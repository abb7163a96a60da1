/*
 * A bonus block rolls which pickup it holds each time it is enabled, and spins while in play. When
 * SpinAndDie is called, it shrinks for 0.75 s, asks the floor manager to spawn that pickup in the
 * root object, and then deactivates its parent. GetBonusType reads the flags in the same priority
 * order that Update uses when spawning.
 */
using UnityEngine;

public class BonusBlockScript : MonoBehaviour {

    bool isSuperMan = false, isGiant = false, isCoins = false, isClock = false, isMagnet = false, isTopHat = false, isShield = false;
    float spinSpeed = 40, death = 0;
    bool dying = false;

    /// <summary>
    /// Resets every field so a pooled block rolls afresh and makes the parent a hard bonus brick
    /// again. It then calls Start directly so the roll happens now, not only on first activation.
    /// </summary>
    void OnEnable()
    {

        isSuperMan = false;
        isGiant = false;
        isCoins = false;
        isClock = false;
        isMagnet = false;
        isTopHat = false;
        isShield = false;
        death = 0;
        dying = false;
        spinSpeed = 40;

        transform.parent.gameObject.layer = LayerMask.NameToLayer("HardBrick");
        transform.parent.gameObject.tag = "BonusBrick";
        transform.localScale = Vector3.one;
        Start();
    }

    void Start () {

        // The engine runs Start once more after the first OnEnable, which has rolled already:
        // every roll sets one flag.
        if (isCoins || isGiant || isSuperMan || isMagnet || isTopHat || isShield)
            return;

        // About half the rolls give coins. The rest roll again and land in one of five bands of
        // 20; for example, a second roll of 45 gives Magnet. The roll stays under 99.9, so the
        // Shield band catches the rest.
        float roll = Random.Range(0.0f, 99.9f);
        if (roll < 50.0f)
            isCoins = true;
        else
        {
            roll = Random.Range(0.0f, 99.9f);
            {
                float share = 100.0f;
                share /= 5;
                if (roll < 1 * share)
                    isGiant = true;
                else if (roll < 2 * share)
                    isSuperMan = true;
                else if (roll < 3 * share)
                    isMagnet = true;
                else if (roll < 4 * share)
                    isTopHat = true;
                else if (roll < 5 * share)
                    isShield = true;
            }
            // In endless relax mode a shield is swapped for a magnet.
            if (isShield && GameRoot.Instance.Game.isEndlessRelax)
            {
                isMagnet = true;
                isShield = false;
            }
        }
    }

    public string GetBonusType()
    {
        if (isCoins)
            return "Coin";
        else if (isGiant)
            return "Giant";
        else if (isSuperMan)
            return "SuperMan";
        else if (isMagnet) 
            return "Magnet";
        else if (isTopHat)
            return "TopHat";
        else if (isShield)
            return "Shield";
        return "Coin";
    }

    public void SpinAndDie()
    {


        // Moving the parent to the Default layer and untagging it stops it counting as a hard or
        // bonus brick while it dies.
        transform.parent.gameObject.layer = LayerMask.NameToLayer("Default");
        transform.parent.gameObject.tag = "Untagged";
        GameRoot.Instance.SND.PlayBonusHitSound();

        spinSpeed += 150;
        death = Time.time + 0.75f;
        dying = true;


        GameObject star;
        star = Instantiate(Resources.Load ("StarPartSystem")) as GameObject;
        star.transform.localScale = Vector3.one * 0.4f;
        star.transform.position = transform.position;
        star.GetComponent<StarPartScript>().SetDeath(2f);
    }

    // Update is called once per frame
    void Update () {

        if (dying)
        {
            // Scale drops by one unit per second, from 1 to about 0.25 over the 0.75 s.
            transform.localScale -= Vector3.one * Time.deltaTime;
            spinSpeed += 300 * Time.deltaTime;
            if (death < Time.time)
            {
                GameObject whole = gameObject;

                // Climbs to the topmost ancestor, which is what the spawn calls receive.
                while (whole.transform.parent != null)
                {
                    whole = whole.transform.parent.gameObject;
                    continue;

                }

                if (isCoins)
                    GameRoot.Instance.Flz.addCoinInFloor(whole, 5.9f, 10.9f);
                else if (isSuperMan)
                    GameRoot.Instance.Flz.addGemSuperManInFloor(whole);
                else if (isGiant)
                    GameRoot.Instance.Flz.addGemGiantInFloor(whole);
                else if (isMagnet)
                    GameRoot.Instance.Flz.addMagnetInFloor(whole);
                else if (isTopHat)
                    GameRoot.Instance.Flz.addTopHatInFloor(whole);
                else if (isShield)
                    GameRoot.Instance.Flz.addShieldInFloor(whole);
                else
                    GameRoot.Instance.Flz.addCoinInFloor(whole, 5.9f, 10.9f);
                // Deactivating the detached parent also stops this script, so this branch runs
                // once.
                gameObject.transform.parent.transform.SetParent(null);
                gameObject.transform.parent.gameObject.SetActive(false);
            }

        }
        transform.Rotate(0, spinSpeed * Time.deltaTime, 0);
    }
}
