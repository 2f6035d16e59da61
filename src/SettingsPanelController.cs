/*
 * Shows the player's Spil user ID in a label each time the panel is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using SpilGames.Unity;
public class SettingsPanelController : MonoBehaviour
{
    public Text spilgamesUserID;
    void OnEnable ()
    {
        spilgamesUserID.text = "Spilgames userID: " + Spil.Instance.GetSpilUserId();
    }
}
