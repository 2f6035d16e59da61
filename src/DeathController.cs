/*
 * Drives a boss enemy each physics step: it turns toward the player with some randomness, walks
 * toward the player until within range, then fires alternating single-shot and double-shot bursts.
 * Once its health reaches zero, it records a PlayerPrefs flag. FixedUpdate owns all timing state,
 * and Attack reads lastAttack from it.
 */
using UnityEngine;

public class DeathController : EnemyController
{
    public GameObject projectile;

    public System.Collections.Generic.List<Transform> projectileInstancePoints = new System.Collections.Generic.List<Transform>();

    /// <summary>
    /// Only the sign is used: it decides which way FixedUpdate turns the sprite, starting left to
    /// match m_facingRight being false.
    /// </summary>
    private float m_horizontal = -1f;

    private float timer = 0;
    private float shootTimer = 0;
    /// <summary>
    /// A burst opens when timer passes this value and closes the next time it passes it, so each
    /// burst lasts about this long.
    /// </summary>
    private const float ATTACK_INTERVAL = 0.8f;
    private const float ATTACK_DISTANCE = 10;
    private const float SHOOT_INTERVAL = 0.1f;
    private bool attacking;

    private int animDeathHash;
    private int animSpeedHash;
    private int animAttack1Hash;
    private int animAttack2Hash;
    private bool dead;

    void Start()
    {
         // Hashing the parameter names once lets the per-step animator calls skip string lookups.
         animDeathHash = Animator.StringToHash("Death");
        animSpeedHash = Animator.StringToHash("Speed");
        animAttack1Hash = Animator.StringToHash("Attack1");
        animAttack2Hash = Animator.StringToHash("Attack2");
    }

    void OnDisable()
    {
        // Destroyed at 0 health, possibly before any FixedUpdate has seen it.
        if (this.health <= 0)
        {
            PlayerPrefs.SetInt("BeatFinalBoss", 1);
        }
    }

    private int lastAttack = 0;
    private bool m_facingRight = false;
    
    void FixedUpdate()
    {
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

        // The integer overload is used, so rand is 0 to 9 and the check below passes on about one
        // step in ten while the player is behind.
        float rand = Random.Range(0, 10);
        if (WizardController.instance.transform.position.x < transform.position.x && m_facingRight ||
            WizardController.instance.transform.position.x > transform.position.x && !m_facingRight)
        {
            if (rand >= 9f)
            {
                m_horizontal *= -1f;
            }
        }

        // Turning still runs after death because it comes before this return.
        if (dead)
        {
            return;
        }

        if (this.health <= 0)
        {
            dead = true;
            this.animator.SetTrigger(animDeathHash);
            PlayerPrefs.SetInt("BeatFinalBoss", 1);
        }

        timer += Time.deltaTime;
        // During a burst, Attack repeats every SHOOT_INTERVAL with lastAttack, which was already
        // toggled when the burst opened, so a burst opened by a single shot (0) continues with
        // double shots (1).
        if (attacking)
        {
            shootTimer += Time.deltaTime;
            if (shootTimer > SHOOT_INTERVAL)
            {
                Attack(lastAttack);
                shootTimer = 0;
            }
        }
        // Beyond 10 units the boss only approaches; within range, the else branches open a burst
        // when timer exceeds 0.8 and end it when timer exceeds 0.8 again.
        if (Vector2.Distance(WizardController.instance.transform.position, transform.position) > ATTACK_DISTANCE)
        {
            Move(WizardController.instance.transform.position - transform.position, maxSpeed);
            animator.SetFloat(animSpeedHash, Mathf.Abs((WizardController.instance.transform.position - transform.position).x));
        }
        else if (timer > ATTACK_INTERVAL && !attacking)
        {
            Attack(lastAttack);
            lastAttack = (lastAttack == 0) ? 1 : 0;
            timer = 0;
            attacking = true;
        }
        else if (timer > ATTACK_INTERVAL)
        {
            attacking = false;
        }
    }

    private void Attack(int attackIndex)
    {
        // The trigger follows lastAttack rather than attackIndex; every call passes lastAttack, so
        // the two match.
        this.animator.SetTrigger((lastAttack == 0) ? animAttack1Hash : animAttack2Hash);
        // Pattern 1 needs at least two spawn points, and pattern 0 needs at least one.
        if (attackIndex == 1)
        {
            GameObject tmpProj = (GameObject)Instantiate(projectile, projectileInstancePoints[0].position, Quaternion.identity);
            GameObject tmpProj2 = (GameObject)Instantiate(projectile, projectileInstancePoints[1].position, Quaternion.identity);
            // Scaling speed by the sign of the x offset sends each shot toward the player's side.
            tmpProj.GetComponent<EnemyProjectile>().speed *= Mathf.Sign((WizardController.instance.transform.position - transform.position).x);
            tmpProj2.GetComponent<EnemyProjectile>().speed *= Mathf.Sign((WizardController.instance.transform.position - transform.position).x);
        }
        else
        {
            GameObject tmpProj = (GameObject)Instantiate(projectile, projectileInstancePoints[0].position, Quaternion.identity);
            tmpProj.GetComponent<EnemyProjectile>().speed *= Mathf.Sign((WizardController.instance.transform.position - transform.position).x);
        }

    }
}
