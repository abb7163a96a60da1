/*
 * Drives the main camera. It sets a distance that shows three units across, follows the avatar's
 * 0.6-unit row with a lag, and tilts up to 15 degrees from device tilt relative to a calibrated
 * reference.
 */
using UnityEngine;

public class CamScript : MonoBehaviour {
    Camera cam;
    
    GameObject Light;

    float CamDist;
    float DesiredWidth = 3;
    float CamRotX;
    private float CamRotXCal;
    private Vector3 zeroAc = Vector3.zero;
    private Vector3 curAc = Vector3.zero;

    // Use this for initialization
    void Start () {

        cam = Camera.main;
        cam.clearFlags = CameraClearFlags.Color;
        cam.backgroundColor = Color.black;

        Light = GameObject.Find("Light");
        float WindowSize = DesiredWidth / Screen.width * Screen.height;

        // For a 1080 by 1920 portrait screen with a 60 degree field of view, the height is 3 /
        // 1080 * 1920 ≈ 5.33 and the distance is 5.33 / (2 * tan 30°) ≈ 4.62.
        CamDist = WindowSize / (2.0f * Mathf.Tan(0.5f * Camera.main.fieldOfView * Mathf.Deg2Rad));
    }

    float getIncliDeg()
    {
        float y = Input.acceleration.y;
        float z = Input.acceleration.z;

        // Gives the tilt in degrees from gravity's y and z parts, brought into the range 0 to 360.
        float ratio = Mathf.Atan2(z, y);
        float tilt = 57.29578f * ratio;

        if (tilt < 0)
            tilt += 360;


        if (tilt > 360)
            tilt -= 360;

        return tilt;
    }

    public void CalibrateCamRot()
    {
        CamRotXCal = getIncliDeg();
    }

    // Update is called once per frame
    void LateUpdate () {

        // The offset from calibration is wrapped to -180..180, clamped to ±15 and negated.
        CamRotX = getIncliDeg() - CamRotXCal;

        if (CamRotX > 180)
            CamRotX -= 360;

        if (CamRotX < -180)
            CamRotX += 360;

        if (CamRotX > 15)
            CamRotX = 15;
        if (CamRotX < -15)
            CamRotX = -15;

        CamRotX *= -1;

        Vector3 newPos = cam.transform.position;
        newPos.x = CamDist;

        float ok = (GameRoot.Instance.Avatar.transform.position.y )/ 0.6f;
        int row = (int)ok;
        ok = row * 0.6f;
        // Height eases toward the row's floor plus one unit, nudged by tilt / 10.
        newPos.y = Mathf.Lerp(cam.transform.position.y, ok + 1.0f + CamRotX / 10, 5 * Time.deltaTime);


        CamRotX = Mathf.LerpAngle(cam.transform.rotation.eulerAngles.x, CamRotX, 5 * Time.deltaTime);


        // Past z 1.6, the camera shifts 3 units along z and refreshes the checkpoint panel every
        // frame.
        if (GameRoot.Instance.Avatar.transform.position.z > 1.6f)
        {

            newPos.z = 0.1f + 3.0f;
            GameRoot.Instance.GUI.UpdateCheckPointPanel();
        }
        else
        {
            newPos.z = 0.1f;
        }
        cam.transform.position = newPos;



        cam.transform.rotation = Quaternion.Euler(new Vector3(CamRotX,270.0f, 0.0f));

    }
}
