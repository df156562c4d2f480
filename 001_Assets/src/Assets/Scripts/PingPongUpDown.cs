/*
 * Drives a DireBattleCamera on the same object. When Specate is off, it enables that camera,
 * ping-pongs its orbit distance and height scales between 0 and 2.25, and advances its orbit
 * offset by RotateSpeed per second. When Specate is on, it disables the camera script and parks
 * the transform at SpecatePosition, looking at SpecateLookat.
 */
using UnityEngine;

public class PingPongUpDown : MonoBehaviour {

    public bool Specate;
    public GameObject SpecatePosition;
    public GameObject SpecateLookat;

    public float RotateSpeed = 100;
    public float OrbitDistanceSpeed = 0.5f;

    void Update()
    {
        if (!Specate)
        {
            transform.GetComponent<DireBattleCamera>().enabled = true;
            // With OrbitDistanceSpeed 0.5, the scale climbs from 0 to 2.25 over 4.5 seconds and
            // then falls back.
            transform.GetComponent<DireBattleCamera>().OrbitDistanceScale = Mathf.PingPong(Time.time * OrbitDistanceSpeed, 2.25f);
            transform.GetComponent<DireBattleCamera>().OrbitHeightScale = Mathf.PingPong(Time.time * OrbitDistanceSpeed, 2.25f);
            transform.GetComponent<DireBattleCamera>().OrbitYOffset += Time.deltaTime * RotateSpeed;
        }
        else
        {
            transform.GetComponent<DireBattleCamera>().enabled = false;
            transform.position = SpecatePosition.transform.position;
            transform.LookAt(SpecateLookat.transform);
        }
    }
}
