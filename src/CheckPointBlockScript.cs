/*
 * Runs a two-stage animation when SpinAndDie is called. For 0.75 s the block rises, shrinks and
 * spins faster. It then unlocks a checkpoint through the GUI and reverses for another 0.75 s,
 * after which position, scale and spin speed are restored.
 */
using UnityEngine;

public class CheckPointBlockScript : MonoBehaviour {
    float spin;
    bool spinning;

    bool up = true;

    Vector3 originalPos;
    float spinSpeed = 40;


    public void SpinAndDie()
    {
        // Calls during the animation are ignored, so the unlock fires once per run.
        if (!spinning)
        {
            originalPos = transform.position;
            spinSpeed += 150;

            spin = Time.time + 0.75f;
            spinning = true;
        }
    }
    void Update()
    {
        if (spinning)
        {


            if (up)
            {
                transform.position += Vector3.up * Time.deltaTime;
                transform.localScale -= Vector3.one * Time.deltaTime;

                spinSpeed += 800 * Time.deltaTime;
            }
            else
            {
                transform.position -= Vector3.up * Time.deltaTime;
                transform.localScale += Vector3.one * Time.deltaTime;

                // Speed climbs from 190 to about 790 going up, then falls back before being reset
                // to 40.
                spinSpeed -= 800 * Time.deltaTime;
            }
            if (spin < Time.time)
            {
                if (up)
                {
                    spin = Time.time + 0.75f;
                    up = false;
                    GameRoot.Instance.GUI.ClickUnlockCheckPoint();
                }
                else
                {
                    up = true;
                    spinning = false;
                    transform.localScale = Vector3.one;

                    transform.position = originalPos;
                    spinSpeed = 40;

                }
            }
        }

        transform.Rotate(0, spinSpeed * Time.deltaTime, 0);
    }

}
