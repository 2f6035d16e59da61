/*
 * Picks a sprite for a tile from an 8-by-6 tile sheet, based on which of its eight surrounding
 * cells are occupied, and keeps that choice current as tiles move, in the editor as well as at
 * runtime. Update snaps the position to a half-unit grid. When the position changes or a neighbour
 * has flagged this tile, UpdateTile runs GetNeighboursRaycast2D to fill the gates array and then
 * SelectTile to map those gates to a sheet cell. After each probe the tile sends SetDirty to its
 * old and new neighbours so they re-select too. GetNeighboursMatrix fills the same gates from an
 * integer grid instead of physics, but picks no sprite.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SmartLocalization;



[ExecuteInEditMode]
[RequireComponent(typeof(SpriteRenderer))]

public class AutoTileSetSprite :WizardBehaviour {
    /// <summary>
    /// Read row-major, eight sprites per row; SelectTile's index reaches 47, so at least 48 entries
    /// are needed.
    /// </summary>
    public Sprite[] tileSet;
    public bool autoAdjust = true;
    public bool fitToGrid = true;
	/// <summary>
	/// Only colliders on these layers count as neighbours in the OverlapPoint probes.
	/// </summary>
	public LayerMask layer;
    Action GetNeighbours;
    int currentTileIndex;
    [HideInInspector]
    public float sx;
	[HideInInspector]
	public float sy = 5;
    /// <summary>
    /// One flag per direction: 0 N, 1 E, 2 S, 3 W, 4 NW, 5 NE, 6 SE, 7 SW.
    /// </summary>
    bool[] gates;
    Vector3 checkPosition;
    /// <summary>
    /// Neighbours found by the last raycast probe, kept so they can be told when this tile leaves
    /// them.
    /// </summary>
    List<GameObject> contacts;
    /// <summary>
    /// Set by a neighbour through SetDirty; makes the next Update re-select even when this tile has
    /// not moved.
    /// </summary>
    bool dirty;
    private SpriteRenderer spriteRenderer_;
    private SpriteRenderer spriteRenderer {
        get {
            // Falls back to GetComponent whenever the cached reference is null.
            return spriteRenderer_ != null ? spriteRenderer_: GetComponent<SpriteRenderer>();
        }
        set { spriteRenderer_ = value; }
    }

    void Awake () {
		spriteRenderer = GetComponent<SpriteRenderer>();
		contacts = new List<GameObject>();
		checkPosition = transform.position;
		// All directions start occupied, but UpdateTile just below overwrites every flag before
		// any is read.
		gates = new bool[8];
		for (int i = 0; i < 8; i++) {
			gates [i] = true;
		}
		UpdateTile ();
	}

	void Update () {

		if (autoAdjust) {
			if (fitToGrid) {
				Vector3 p = transform.position;
				// Rounds to the nearest 0.5: x = 1.3 doubles to 2.6, rounds to 3 and halves to
				// 1.5.
				p.x = Mathf.Round (p.x * 2f) / 2f;
				p.y = Mathf.Round (p.y * 2f) / 2f;
				p.z = Mathf.Round (p.z * 2f) / 2f;
				transform.position = p;
			}

			// Re-selecting only on movement or a dirty flag avoids probing physics every frame.
			if ((transform.position - checkPosition).magnitude != 0 || dirty) {
				UpdateTile ();
				// Recorded after the snap, so an unmoved tile does not re-select next frame unless
				// it is flagged dirty.
				checkPosition = transform.position;
				dirty = false;
			}
		}
	}

	public void UpdateTile () {
		GetNeighboursRaycast2D ();
		SelectTile ();
	}

	public void GetNeighboursRaycast2D () {
		float x,y;
		x = transform.position.x;
		y = transform.position.y;
		// These locals hide the sx and sy fields; here they are only probe offsets in cells.
		int sx, sy;
		// The probe distance is the lossy scale per axis, so a tile scaled 2 on x checks 2 units
		// to each side.
		Vector2 scale = (Vector2)transform.lossyScale;
        GameObject contact;
        List<GameObject> contactList = new List<GameObject>();
		sx = 0; sy = 1;
        try {
            // When no collider is at the point, OverlapPoint returns null and reading gameObject
            // throws, so the catch is what records an empty direction.
            contact = Physics2D.OverlapPoint(new Vector2(x + sx * scale.x, y + sy * scale.y), layer).gameObject;
            gates[0] = contact != null;
            if (gates[0])contactList.Add(contact);
        } catch {
            gates[0] = false;
        }

		sx = 1; sy = 0;
        try {
            contact = Physics2D.OverlapPoint(new Vector2(x + sx * scale.x, y + sy * scale.y), layer).gameObject;
            gates[1] = contact != null;
            if (gates[1]) contactList.Add(contact);
        } catch {
            gates[1] = false;
        }

        sx = 0; sy = -1;
        try {
            contact = Physics2D.OverlapPoint(new Vector2(x + sx * scale.x, y + sy * scale.y), layer).gameObject;
            gates[2] = contact != null;
            if (gates[2]) contactList.Add(contact);
        } catch {
            gates[2] = false;
        }

        sx = -1; sy = 0;
        try {
            contact = Physics2D.OverlapPoint(new Vector2(x + sx * scale.x, y + sy * scale.y), layer).gameObject;
            gates[3] = contact != null;
            if (gates[3]) contactList.Add(contact);
        } catch {
            gates[3] = false;
        }

        sx = -1; sy = 1;
        try {
            contact = Physics2D.OverlapPoint(new Vector2(x + sx * scale.x, y + sy * scale.y), layer).gameObject;
            gates[4] = contact != null;
            if (gates[4]) contactList.Add(contact);
        } catch {
            gates[4] = false;
        }

        sx = 1; sy = 1;
        try {
            contact = Physics2D.OverlapPoint(new Vector2(x + sx * scale.x, y + sy * scale.y), layer).gameObject;
            gates[5] = contact != null;
            if (gates[5]) contactList.Add(contact);
        } catch {
            gates[5] = false;
        }

        sx = 1; sy = -1;
        try {
            contact = Physics2D.OverlapPoint(new Vector2(x + sx * scale.x, y + sy * scale.y), layer).gameObject;
            gates[6] = contact != null;
            if (gates[6]) contactList.Add(contact);
        } catch {
            gates[6] = false;
        }

        sx = -1; sy = -1;
        try {
            contact = Physics2D.OverlapPoint(new Vector2(x + sx * scale.x, y + sy * scale.y), layer).gameObject; 
            gates[7] = contact != null;
            if (gates[7]) contactList.Add(contact);
        } catch {
            gates[7] = false;
        }

        // Tells the previous and the new neighbours to re-select their sprites. This covers a
        // neighbour that has just lost this tile as well as one that has just gained it.
        contacts.AddRange(contactList);
        // The null check skips neighbours destroyed since the last probe.
        foreach (GameObject g in contacts) {
            if (g != null)
                g.SendMessage("SetDirty", SendMessageOptions.DontRequireReceiver);
        }
        // Only the current neighbours are kept for the next comparison.
        contacts = contactList;
    }

	/// <summary>
	/// Invoked by name through SendMessage from neighbouring tiles.
	/// </summary>
	void SetDirty () {
		dirty = true;
	}
	/// <summary>
	/// Treats any nonzero cell as occupied, with x indexing the first dimension and y + 1 as north.
	/// Cells outside the array throw, and the catch marks them empty, so grid edges read as open.
	/// Only gates changes here; no sprite is chosen.
	/// </summary>
	public void GetNeighboursMatrix (int[,] matrix, int x, int y) {
		int sx, sy;

		// 0 = N
		sx = 0; sy = 1;
		try {
			gates[0] = matrix[x + sx, y + sy] != 0;
		} catch {
			gates[0] = false;
		}


		// 1 = E
		sx = 1; sy = 0;
		try {
			gates[1] = matrix[x + sx, y + sy] != 0;
		} catch {
			gates[1] = false;
		}

		// 2 = S
		sx = 0; sy = -1;
		try {
			gates[2] = matrix[x + sx, y + sy] != 0;
		} catch {
			gates[2] = false;
		}

		// 3 = W
		sx = -1; sy = 0;
		try {
			gates[3] = matrix[x + sx, y + sy] != 0;
		} catch {
			gates[3] = false;
		}

		// 4 = NW
		sx = -1; sy = 1;
		try {
			gates[4] = matrix[x + sx, y + sy] != 0;
		} catch {
			gates[4] = false;
		}

		// 5 = NE
		sx = 1; sy = 1;
		try {
			gates[5] = matrix[x + sx, y + sy] != 0;
		} catch {
			gates[5] = false;
		}


		// 6 = SE
		sx = 1; sy = -1;
		try {
			gates[6] = matrix[x + sx, y + sy] != 0;
		} catch {
			gates[6] = false;
		}

		// 7 = SW
		sx = -1; sy = -1;
		try {
			gates[7] = matrix[x + sx, y + sy] != 0;
		} catch {
			gates[7] = false;
		}
	}

	/// <summary>
	/// Checks run from fewest to most required neighbours, and each match overwrites sx and sy, so
	/// the last and most specific match wins. Diagonals are only tested together with both
	/// orthogonals beside them. Example: with N, E and NE set, Gates(0,1) picks (0,0), then
	/// Gates(0,1,5) picks (6,3), giving index (5-3)*8+6 = 22.
	/// </summary>
	void SelectTile () {
		// Default when there are no neighbours: index (5-2)*8+6 = 30.
		sx = 6;
		sy = 2;
		if (Gates (3)) {
			sx = 2;
			sy = 2;
		}

		if (Gates (0)) {
			sx = 3;
			sy = 2;
		}

		if (Gates (1)) {
			sx = 4;
			sy = 2;
		}

		if (Gates (2)) {
			sx = 5;
			sy = 2;
		}

		if (Gates (1, 3)) {
			sx = 0;
			sy = 2;
		}
		
		if (Gates (0, 2)) {
			sx = 1;
			sy = 2;
		}

		if (Gates (0, 3)) {
			sx = 7;
			sy = 1;
		}
		if (Gates (1, 0)) {
			sx = 0;
			sy = 0;
		}

		if (Gates (2, 1)) {
			sx = 1;
			sy = 0;
		}

		if (Gates (3, 2)) {
			sx = 2;
			sy = 0;
		}
		
		if (Gates (2, 3, 7)) {
			sx = 4;
			sy = 3;
		}

		if (Gates (3, 0, 4)) {
			sx = 5;
			sy = 3;
		}

		if (Gates (0, 1, 5)) {
			sx = 6;
			sy = 3;
		}

		if (Gates (1, 2, 6)) {
			sx = 7;
			sy = 3;
		}

		if (Gates (0, 1, 3)) {
			sx = 3;
			sy = 0;
		}
		
		if (Gates (1, 2, 0)) {
			sx = 4;
			sy = 0;
		}

		if (Gates (2, 3, 1)) {
			sx = 5;
			sy = 0;
		}

		if (Gates (3, 0, 2)) {
			sx = 6;
			sy = 0;
		}

		if (Gates (0, 1, 2, 3)) {
			sx = 7;
			sy = 4;
		}
		
		if (Gates (0, 2, 3, 7)) {
			sx = 7;
			sy = 2;
		}

		if (Gates (1, 3, 0, 4)) {
			sx = 0;
			sy = 1;
		}

		if (Gates (2, 0, 1, 5)) {
			sx = 1;
			sy = 1;
		}
		
		if (Gates (3, 1, 2, 6)) {
			sx = 2;
			sy = 1;
		}
		
		if (Gates (0, 1, 3, 5)) {
			sx = 3;
			sy = 1;
		}
		
		if (Gates (1, 2, 0, 6)) {
			sx = 4;
			sy = 1;
		}
		
		if (Gates (2, 3, 1, 7)) {
			sx = 5;
			sy = 1;
		}
		
		if (Gates (3, 0, 2, 4)) {
			sx = 6;
			sy = 1;
		}

		if (Gates (1, 2, 3, 6, 7)) {
			sx = 0;
			sy = 3;
		}
		
		if (Gates (0, 2, 3, 4, 7)) {
			sx = 1;
			sy = 3;
		}
		
		if (Gates (0, 1, 3, 4, 5)) {
			sx = 2;
			sy = 3;
		}
		
		if (Gates (0, 1, 2, 5, 6)) {
			sx = 3;
			sy = 3;
		}

		if (Gates (0, 1, 2, 3, 7)) {
			sx = 3;

			sy = 4;
		}
		
		if (Gates (0, 1, 2, 3, 4)) {
			sx = 4;
			sy = 4;
		}
		
		if (Gates (0, 1, 2, 3, 5)) {
			sx = 5;
			sy = 4;
		}
		
		if (Gates (0, 1, 2, 3, 6)) {
			sx = 6;
				sy = 4;
		}
		
		if (Gates (0, 1, 2, 3, 5, 7)) {
			sx = 1;
			sy = 4;
		}
		
		if (Gates (0, 1, 2, 3, 4, 6)) {
			sx = 2;
			sy = 4;
		}

		if (Gates (0, 1, 2, 3, 6, 7)) {
			sx = 5;
			sy = 5;
		}
		
		if (Gates (0, 1, 2, 3, 4, 7)) {
			sx = 6;
			sy = 5;
		}
		
		if (Gates (0, 1, 2, 3, 4, 5)) {
			sx = 7;
			sy = 5;
		}
		
		if (Gates (0, 1, 2, 3, 5, 6)) {
			sx = 0;
			sy = 4;
		}
		
		if (Gates (0, 1, 2, 3, 5, 6, 7)) {
			sx = 1;
			sy = 5;
		}
		
		if (Gates (0, 1, 2, 3, 4, 6, 7)) {
			sx = 2;
			sy = 5;
		}
		
		if (Gates (0, 1, 2, 3, 4, 5, 7)) {
			sx = 3;
			sy = 5;
		}
		
		if (Gates (0, 1, 2, 3, 4, 5, 6)) {
			sx = 4;
			sy = 5;
		}
		
		// All eight neighbours set gives index (5-5)*8+0 = 0, the first sprite.
		if (Gates (0, 1, 2, 3, 4, 5, 6, 7)) {
			sx = 0;
			sy = 5;
		}

		// Row sy counts from the bottom while the array starts with the top row, hence 5 - sy.
		currentTileIndex = (5 - (int)sy) * 8 + (int)sx;
		spriteRenderer.sprite = tileSet [currentTileIndex];
	}

	/// <summary>
	/// True only when every listed direction is set; null gives false and an empty list gives true.
	/// </summary>
	bool Gates (params int[] nums) {
		if (nums == null)return false;
		for (int i = 0; i < nums.Length; i++) {
			if (!gates [nums [i]])
				return false;
		}

		return true;
	}
}
