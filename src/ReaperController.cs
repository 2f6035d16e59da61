/*
 * Runs a boss that each frame, while alive, faces its walk direction, reverses that direction when
 * the player is on the side it isn't facing, and starts the Attack coroutine whenever none is
 * running. Attack is a fixed 18-second cycle: wait 5 s and jump, then after 3 s five bats one
 * second apart, then after 3 s four projectiles one second apart.
 */
using UnityEngine;
using System.Collections;

public class ReaperController : EnemyController
{
    public GameObject projectile;
    public GameObject batsPrefab;

    public LayerMask groundLayers;
    public Transform batSpawnPoint;
    public Transform projectileInstancePoint;

    public float jumpWidth, jumpHight;

    private float m_horizontal = -1f;

    private bool attacking = false;
    private bool dead = false;
    private bool inJump = false;
    private bool m_facingRight = false;

    private Transform m_player;

    void Update()
    {
        if (dead)
        {
            return;
        }

        m_player = FindTarget();

        if (m_horizontal > 0 && !m_facingRight)
        {
            m_facingRight = !m_facingRight;
            Flip();
        }
        else if (m_horizontal < 0 && m_facingRight)
        {
            m_facingRight = !m_facingRight;
            Flip();
        }

        // Death is only checked here, so it stops Update from the next frame; an Attack coroutine
        // already running is not stopped.
        if (this.health <= 0)
        {
            dead = true;
        }

        if (!attacking)
        {
            // The coroutine sets attacking before its first yield, inside this call, so the next
            // frame does not start a second one.
            StartCoroutine("Attack");
        }


        if (m_facingRight && m_player.position.x < transform.position.x)
        {
            m_horizontal *= -1f;
        }

        if (!m_facingRight && m_player.position.x > transform.position.x)
        {
            m_horizontal *= -1f;
        }
    }

    private void Fire()
    {
        GameObject tmpProj = (GameObject)Instantiate(projectile, projectileInstancePoint.position, Quaternion.identity);
        // Mathf.Sign gives 1 for zero, so a wizard at x -4 with the reaper at x 2 gives sign -1
        // and reverses the projectile's speed.
        tmpProj.GetComponent<EnemyProjectile>().speed *= Mathf.Sign((WizardController.instance.transform.position - transform.position).x);
    }

    private void SpawnBat()
    {
        Instantiate(batsPrefab, batSpawnPoint.position, batSpawnPoint.rotation);
    }

    IEnumerator Attack()
    {
        attacking = true;

        yield return new WaitForSeconds(5.0f);
        this.rigidbody2D.AddForce(new Vector2(jumpWidth * m_horizontal, jumpHight), ForceMode2D.Impulse);

        yield return new WaitForSeconds(3f);
        SpawnBat();

        yield return new WaitForSeconds(1f);
        SpawnBat();

        yield return new WaitForSeconds(1f);
        SpawnBat();

        yield return new WaitForSeconds(1f);
        SpawnBat();

        yield return new WaitForSeconds(1f);
        SpawnBat();

        yield return new WaitForSeconds(3f);
        Fire();

        yield return new WaitForSeconds(1f);
        Fire();

        yield return new WaitForSeconds(1f);
        Fire();

        yield return new WaitForSeconds(1f);
        Fire();


        attacking = false;
    }
}
