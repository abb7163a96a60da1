/*
 * On start, records the death floor, shows a GUI block, saves a screenshot and plays the game-over
 * jingle. Three seconds later it destroys itself and ends the game.
 */
using UnityEngine;

public class DeathPartScript : MonoBehaviour {

    float DeathTime;
	void Start () {
        GameRoot.Instance.Game.UpdateDieAt(GameRoot.Instance.Game.GetFloor());
        GameRoot.Instance.GUI.ShowURLBLOCK();
        Application.CaptureScreenshot("UFZ.png");
        GameRoot.Instance.SND.PlayGameOverJingle();
        DeathTime = Time.time + 3.0f;
	}
	
	// Update is called once per frame
	void Update () {
        if (Time.time > DeathTime)
        {
            Destroy(gameObject);
            GameRoot.Instance.Game.GameEnded(true);
        }

    }
}
