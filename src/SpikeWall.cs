/*
 * Pushes the spike wall to the right on every physics step while the game is not paused.
 */
using UnityEngine;

public class SpikeWall : EnemyController 
{
	public float spikeMoveSpeed;
	Transform player;
	public Transform startPoint;
	public float distanceToPlayer;
	
	
	void FixedUpdate()
	{
		if (PixelData.paused == true)
		{
			return;
		}
		MoveSpikes();
	}
	
	void MoveSpikes()
	{
		player = FindTarget();
		
		if (player)
		{
			// Within distanceToPlayer, the wall moves at spikeMoveSpeed; farther away it moves
			// four times as fast. For example, speed 2 at 0.02 s steps moves 0.04 or 0.16 units
			// per step. The target one unit ahead caps each step at 1.
			if(Vector3.Distance(transform.position, player.position) < distanceToPlayer)
			{
				this.transform.position= Vector2.MoveTowards(this.transform.position ,new Vector2(transform.position.x + 1, transform.position.y),Time.deltaTime * spikeMoveSpeed);	
			}else{
				
				this.transform.position= Vector2.MoveTowards(this.transform.position ,new Vector2(transform.position.x + 1, transform.position.y),Time.deltaTime * (spikeMoveSpeed * 4));	
			}
		}else{
			this.transform.position= Vector2.MoveTowards(this.transform.position ,new Vector2(transform.position.x + 1, transform.position.y),Time.deltaTime * spikeMoveSpeed);	
			
		}
	}
}
