/*
 * Deals its damage to the WizardLife of any Player-tagged collider entering its trigger.
 */
using UnityEngine;

public class KnightsBlade : MonoBehaviour
{
    public int damage;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            other.GetComponent<WizardLife>().ApplyDamage(damage);
        }
    }
}
