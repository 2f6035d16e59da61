/*
 * Has no behaviour of its own: Start and Update are empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class PausePanelController : MonoBehaviour
{
    void Start ()
    {

    }
    
    void Update ()
    {

    }
}
