using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class MeshTileMap : MonoBehaviour {

	//particular game specific header, change this to fit your game

	//math header: https://unity3d.com/learn/tutorials/modules/beginner/scripting/vector-mathematics?playlist=17000 for link generation
	//math header: https://docs.unity3d.com/ScriptReference/Vector3.html
	//math header: https://docs.unity3d.com/ScriptReference/Vector2.html
	//math header: http://answers.unity3d.com/questions/1076514/how-to-map-pixel-perfect-texture-to-a-2d-mesh.html

	//class header
	[HideInInspector]
	public Vector2 [] tiles;
	//vertices coordinates for the mesh
	private List<Vector3> vertices = new List<Vector3>();
	//normals coordinates for the mesh
	private List<Vector3> normals = new List<Vector3>();
	//traingles coordinates for the mesh
	private List<int> triangles = new List<int>();
	//uvs coordinates for the mesh
	private List<Vector2> uv = new List<Vector2>();
	//the total of squares in the tilemap, updated every generation 
	private int squareCount;
	//the mesh object
	private Mesh mesh;
	//the meshrenderer object
	private MeshRenderer meshRenderer;
	//the size of the pixel, this is used to avoid bleeding by half pixel clamping
	private float pixel;
	private float tileUnit;



	//UNITY default methods
	void Start () {
		//empty, no need to use it actually.
		//we need to leave it uncommented for the editor to show the checkbox
		//so we can activate and deactivate the script at will
	}

	//own methods

	//the method that builds the mesh and prepares it for first use
	public void Init(float tUnit, Material material, Texture2D texture, List<MeshTile> meshTiles) {
		//gets the mesh renderer and adds the material
		meshRenderer = GetComponent<MeshRenderer> ();
		meshRenderer.material = material;

		//switches the material texture
		meshRenderer.material.mainTexture = texture;

		// Store this prefab-global setting
		tileUnit = tUnit;

		// Gets the size of the pixel
		pixel = tileUnit / 64;

		//gets the array of tiles, splits the tilemap and
		//creates a matriz of vector2s that point to how to reach the tile
		GetTiles();

		//generates the level from the given tiles, drawing squares accordingly
		LoadMap (meshTiles);

		//update the mesh with the data we generated
		UpdateMesh ();
	}

	void GetTiles() {
		//splits the tilemap into its tiles, 7 tiles by 7 tiles

		// number of tiles per row and per column in the tilemap
		float tileingFactor = 7;

		//creates the x,y coordinates of each tile
		tiles = new Vector2[(int) (tileingFactor * tileingFactor)];
		for (int i = 0 ; i < tileingFactor; i++){
			for (int a = 0; a < tileingFactor; a++){
				tiles [a+(int)tileingFactor*i] = new Vector2 (a, i);
			}
		}
	}

	//the method that generates the level data
	void LoadMap(List<MeshTile> tileList) {
		//travels the given tiles throughout the map
		//square gen method exists in the mesh object
		for (int i = 0; i < tileList.Count; i++) {
			MeshTile tile = tileList[i];
			GenerateSquare(tile.x, tile.z, tile.spriteId);
		}
	}

	//the method that generates squares and paints them using the tilemap
	void GenerateSquare(int x, int z, int textureId) {
		z = -z;

		//uses the global up as the normal for all vertices
		Vector3 normal = Vector3.up;

		//find which texture table we will be using, and return the vector of it
		Vector2 tilemap = tiles[textureId];

		//generates four vertices to stitch the two triangles of the square
		//assistance in understanding the triangles in the subsequent lines of this method: http://i.stack.imgur.com/iNKN0.png
		vertices.Add(new Vector3(-x, 0, z));
		vertices.Add(new Vector3(-x+1, 0, z));
		vertices.Add(new Vector3(-x+1, 0, z-1));
		vertices.Add(new Vector3(-x, 0, z-1));


		//adds the same normal for the four vertices
		normals.Add(normal);
		normals.Add(normal);
		normals.Add(normal);
		normals.Add(normal);

		//stitches the two triangles of the square
		triangles.Add(squareCount * 4);
		triangles.Add(squareCount * 4 + 1);
		triangles.Add(squareCount * 4 + 3);
		triangles.Add(squareCount * 4 + 1);
		triangles.Add(squareCount * 4 + 2);
		triangles.Add(squareCount * 4 + 3);

		// the uv, adjusted to turn into texture tile coords
		var uvMagic = pixel * 3*tilemap.x;
		float uMax = pixel + uvMagic + tilemap.x*tileUnit + tileUnit;
		float uMin = pixel + uvMagic + tilemap.x*tileUnit;
		float vMin = tileUnit * 8 - pixel - (3*pixel)*tilemap.y - (tilemap.y*tileUnit) - tileUnit;
		float vMax = tileUnit * 8 - pixel - (3*pixel)*tilemap.y - (tilemap.y*tileUnit);

		uv.Add(new Vector2(uMax, vMin));
		uv.Add(new Vector2(uMin, vMin));
		uv.Add(new Vector2(uMin, vMax));
		uv.Add(new Vector2(uMax, vMax));

		//increase the floor square count
		squareCount++;
	}


	void UpdateMesh() {
		//changes the shape of the mesh to fit the data we added
		mesh = new Mesh ();
		mesh.vertices = vertices.ToArray ();
		mesh.triangles = triangles.ToArray ();
		mesh.normals = normals.ToArray ();
		mesh.uv = uv.ToArray ();

		//resets the floor square counter
		squareCount = 0;

		//updates the old mesh into the new mesh
		MeshFilter meshFilter = GetComponent<MeshFilter> ();
		meshFilter.mesh = mesh;

		//deletes the information of the last mesh
		vertices.Clear ();
		triangles.Clear ();
		normals.Clear ();
		uv.Clear ();
	}
}
