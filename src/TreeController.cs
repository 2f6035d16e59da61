/*
 * Runs a stationary boss on a timer: every 3 seconds it places its roots under the wizard and, if
 * the wizard is within 10 units, spawns two bats and fires three projectiles half a second apart
 * toward the wizard. The roots are shown from each attack until the timer passes 1.5 seconds.
 */
using UnityEngine;
using System.Collections;

public class TreeController : EnemyController
{
    public GameObject roots;
    public GameObject bat;
    public Transform projectileInstancePoint;
    public GameObject projectile;
    public Transform batSpwan;
    public Transform batSpwan2;
    public Transform batSpwan3;

    private float timer = 0;
    private const float ATTACK_INTERVAL = 3f;
    private bool attacking;

    void Update()
    {
        Debug.Log(attacking);
        timer += Time.deltaTime;
        // Timer trace: past 3 s it attacks, resets to 0 and shows the roots; from 1.5 s to 3 s
        // attacking is false, so the roots are hidden for the second half of each cycle.
        if (timer > ATTACK_INTERVAL)
        {
            Attack();
            timer = 0;
            attacking = true;
        }
        else if (timer > ATTACK_INTERVAL / 2)
        {
            attacking = false;
        }

        roots.SetActive(attacking);
    }

    private void Attack()
    {
        Vector3 p = transform.position;
        // The roots keep the tree's y and z and take only the wizard's x.
        p.x = WizardController.instance.transform.position.x;
        roots.transform.position = p;

        if (Vector2.Distance(WizardController.instance.transform.position, transform.position) < 10)
        {
            Instantiate(bat, batSpwan.position, Quaternion.identity);

            Instantiate(bat, batSpwan2.position, Quaternion.identity);

            StartCoroutine("Fire");
        }


    }

    IEnumerator Fire()
    {

        GameObject tmpProj = (GameObject)Instantiate(projectile, projectileInstancePoint.position, Quaternion.identity);
        // Each shot reads the wizard's side again, so a burst can change direction if the wizard
        // crosses over.
        tmpProj.GetComponent<EnemyProjectile>().speed *= Mathf.Sign((WizardController.instance.transform.position - transform.position).x);

        yield return new WaitForSeconds(0.5f);

        GameObject tmpProj2 = (GameObject)Instantiate(projectile, projectileInstancePoint.position, Quaternion.identity);
        tmpProj2.GetComponent<EnemyProjectile>().speed *= Mathf.Sign((WizardController.instance.transform.position - transform.position).x);

        yield return new WaitForSeconds(0.5f);

        GameObject tmpProj3 = (GameObject)Instantiate(projectile, projectileInstancePoint.position, Quaternion.identity);
        tmpProj3.GetComponent<EnemyProjectile>().speed *= Mathf.Sign((WizardController.instance.transform.position - transform.position).x);

        yield return new WaitForSeconds(0.5f);
    }
}
