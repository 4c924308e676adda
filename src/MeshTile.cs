/*
 * Holds one floor square for MeshTileMap: its tilemap sprite index and its x, z grid cell.
 */
using UnityEngine;

public class MeshTile {
	public int spriteId;
	public int x;
	public int z;

	public MeshTile(int spriteId, int x, int z) {
		this.spriteId = spriteId;
		this.x = x;
		this.z = z;
	}
}
