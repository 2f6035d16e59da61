/*
 * Runs in edit mode as a level-building aid. Ticking group moves the object under the scene's
 * "Ground" object. Ticking switchSprite shows the next sprite in groundSprites. Each flag clears
 * itself after one use.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GroundSpriteSwapper : MonoBehaviour {
	public bool switchSprite;
	public bool group;

	Transform parent;

	public Sprite[] groundSprites;

	int spriteSelected;

	SpriteRenderer spriteRenderer;

	void Start(){
		this.enabled = false;

		parent = GameObject.Find( "Ground").transform;

		spriteRenderer = this.GetComponent<SpriteRenderer>();
	}

	void Update(){
		if( group){
			this.transform.parent = parent;
			group = false;
		}

		if( switchSprite){
			// The index wraps to the start; with three sprites it goes 1, 2, 0, 1.
			if( spriteSelected == groundSprites.Length-1)
				spriteSelected = 0;
			else
				spriteSelected++;

			spriteRenderer.sprite = groundSprites[ spriteSelected];

			switchSprite = false;
		}
	}
}
