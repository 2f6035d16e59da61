/*
 * Drives a melee boss each physics step. It latches death once, attacks when the wizard is close
 * and the cooldown has passed, and otherwise walks along m_horizontal. While the wizard is behind
 * it, it has a small random chance each step to turn, and Flip keeps its facing matched to the
 * walk direction.
 */
using UnityEngine;

[AddComponentMenu("Pixel Wizard/Bosses/Knight Controller")]
public class KnightController : EnemyController
{
    private bool m_facingRight = true;

    public LayerMask groundLayers;

    private int m_animatorSpeedHash;
    private int m_animatorAttackHash;
    private int m_animatorDeadHash;
    private int m_animatorCanBeHitHash;

    private float m_horizontal = 1f;
    public float attackRange = 1f;
    /// <summary>
    /// Time of the last attack; seeding it with Time.time in Start keeps the first attack at least
    /// 3 seconds away.
    /// </summary>
    private float m_lastHitTime;

    public bool attacking = false;
    public bool dead = false;

    public GameObject[] minions;
    public GameObject[] minionSpawnPoints;

    void Start()
    {
        this.animator = animator;
        m_animatorSpeedHash = Animator.StringToHash("Speed");
        m_animatorAttackHash = Animator.StringToHash("Attack");
        m_animatorDeadHash = Animator.StringToHash("Dead");

        Flip();
        m_lastHitTime = Time.time;
    }

    void FixedUpdate()
    {
        // Latches death so the Dead trigger fires only once; every later step returns at the next
        // check.
        if (!dead && this.health <= 0)
        {
            dead = true;
            this.animator.SetTrigger(m_animatorDeadHash);
        }

        if (dead)
        {
            return;
        }

        // Range is measured from a point 2 units below the knight: knight at (0, 3) and wizard at
        // (0.5, 1) give distance 0.5, an attack if attackRange is 1 and over 3 seconds have
        // passed.
        if (Vector2.Distance(WizardController.instance.transform.position, transform.position - Vector3.up * 2) <= attackRange && Time.time > (this.m_lastHitTime + 3f))
        {
            this.justHit = attacking = true;
            this.animator.SetTrigger(this.m_animatorAttackHash);
            // Each attack spawns one minion, picked at random, at a spawn point picked at random;
            // both arrays need at least one entry.
            Instantiate(minions[Random.Range(0, minions.Length)], minionSpawnPoints[Random.Range(0, minionSpawnPoints.Length)].transform.position, Quaternion.identity);
            this.m_lastHitTime = Time.time;
        }
        else
        {
            this.justHit = attacking = false;
        }

        // The int overload returns 0 to 9, so rand >= 9 gives a 1-in-10 chance per step of turning
        // while the wizard is behind.
        float rand = Random.Range(0, 10);
        if (WizardController.instance.transform.position.x < transform.position.x && m_facingRight ||
            WizardController.instance.transform.position.x > transform.position.x && !m_facingRight)
        {
            if (rand >= 9f)
            {
                m_horizontal *= -1f;
            }
        }

        if (!attacking)
        {
            this.animator.SetFloat(this.m_animatorSpeedHash, Mathf.Abs(this.m_horizontal));
            Move(m_horizontal, maxSpeed);

            if (m_horizontal > 0f && !m_facingRight)
            {
                m_facingRight = !m_facingRight;
                Flip();
            }
            else if (m_horizontal < 0f && m_facingRight)
            {
                m_facingRight = !m_facingRight;
                Flip();
            }
        }
    }
}
