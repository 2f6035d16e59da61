using UnityEngine;

/// <summary>
/// Adds this component under the game's enemy menu in the Unity editor.
/// </summary>
[AddComponentMenu ("Pixel Wizard/Enemies/Bat Controller")]
public class BatController : EnemyController
{
	#region Public attributes
	/// <summary>
	/// Determines the attack range of the bat.
	/// </summary>
	public float attackDistance = 5.0f;
	#endregion

	#region Private attributes
	/// <summary>
	/// The target the bat must follow.
	/// </summary>
	private Transform m_target;
	
	/// <summary>
	/// direction where the bat has to fly
	/// </summary>
	private Vector2 m_targetDirection;
	#endregion

	#region Start and Update implementations from Monobehaviour
	/// <summary>
	/// Start the call.
	/// </summary>
	void Start ()
	{
		// Looked up once; if no target exists at start, the bat never moves.
		m_target = FindTarget();
	}

	
	/// <summary>
	/// Update implementation.
	/// </summary>
	void FixedUpdate ()
	{
		// If no target there is nothing to do
		if (!m_target) {
			// A destroyed target also compares false here, so the bat stops once the target is
			// gone.
			return;
		}
		
		// If is in te attack range
		if (Vector2.Distance(transform.position, m_target.position) < attackDistance) {

			// Calculate the direction between the bat and the target
			m_targetDirection = m_target.position - this.transform.position;
			// Limit the length of the vector to one
			m_targetDirection = Vector2.ClampMagnitude(m_targetDirection, 1);
			// Move the bat
			Move (m_targetDirection, new Vector2(maxSpeed, maxSpeed * 2));
		
		} else {		
			// Otherwise reset the direction
			if (m_targetDirection != Vector2.zero) {
				// Out of range the bat issues no Move call this step, so it keeps whatever motion
				// the physics body already has.
				m_targetDirection = Vector2.zero;
			}
		}
	}
	#endregion
}
