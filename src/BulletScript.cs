/*
 * Launches forward when spawned, destroys itself after five seconds or on its first collision, and
 * subtracts 20 from the shared health value when it hits a Player.
 */
using UnityEngine;
using UnityEngine.UI;

public class BulletScript : MonoBehaviour
{
    private void Start ()
    {
        // Called once, so this mass-independent acceleration acts only for one physics step.
        GetComponent<Rigidbody> ().AddForce (transform.TransformDirection (Vector3.forward * 5000), ForceMode.Acceleration);
        Destroy( gameObject, 5f );

    }
    private void Update ()
    {
    }

    private void OnCollisionEnter(Collision col)
    {
        if(col.gameObject.tag == "Player")
        {
            GameObject.FindGameObjectWithTag("ScriptObject").GetComponent<FunctionScript>().healthPower-=20;
        }
        Destroy(gameObject);
    }
}
