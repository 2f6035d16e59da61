/*
 * Moves its object upward one world unit per second, independent of frame rate.
 */
using UnityEngine;

public class CreditsScroll : MonoBehaviour
{
    void Update ()
    {
        transform.position = new Vector3 (transform.position.x, transform.position.y + 1f * Time.deltaTime, transform.position.z);
    }
}
