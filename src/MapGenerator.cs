using UnityEngine;
using TiledSharp;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class MapGenerator : MonoBehaviour {

	private int vertical_tiles;
	private int tile_width;
	private int tile_height;

	//sprites that the tiles use, as textures and as sprites
	private Dictionary<int, Sprite[]> tileSprites = null;

	//Dictionary containing the tiles generated on the current layer
	private Dictionary<int, GameObject> tiles;

	//Dictionary containing the shadowed tiles generated on the current layer
    private Dictionary<int, GameObject> shadowedTiles;

	//Dictionary containing the textures used in the mesh tilemap
	private Dictionary<int, Texture2D> fullSprites;

	//Objects used in trigger systems
	private GameObject[] objects;

	//Dictionary containing the first gids of all tilesets
	private int[] firstGids;

	//The map title
	public string mapTitle = null;

	//GameObjects of MapGenerator
	public GameObject TileContainer;
	public GameObject WallContainer;
	public GameObject ObjectContainer;
	public GameObject[] walls;
    public GameObject[] lavaWalls;
    public GameObject groundTile;
    public GameObject groundTileWithShadow;
    public GameObject mapObjectContainer;

	//Materials for the tilemap
	public Material noAlphaMaterial;
	public Material diffuseMaterial;

	//Animators for animated tiles
	public RuntimeAnimatorController tileAnim;
	public RuntimeAnimatorController secretAnim;

	//Global light
	public Light globalLight;

	//Mesh tiles
	private List<MeshTile> meshTiles;

	//Sorting orders
	public int TileSortingOrder = 10;
	public int WallSortingOrder = 500;
    public int ObjectSortingOrder = 300;
    public int TopSortingOrder = 700;

    public int totalPowerups = 0;

	//Ground friction coefficient, 0-100
	public float friction = 5f;

	//Value for each trophy time
	private Dictionary<string, int> trophyTimes = new Dictionary<string, int> {
        {"Gold", 0},
        {"Silver", 0},
        {"Bronze",0}
    };

	//Id of the wall tile, used for bordering
	public int wallTileId = -1;

	//Wall prefab
	private GameObject wallPrefab;

	//TMX Map, parsed by TmxMap class
	private TmxMap map;

	void Awake() {
	}

	// Use this for initialization
	void Start () {
		
	}

	public int GetTrophyTime(string trophy) {
		if(trophyTimes.ContainsKey(trophy)) {
			return trophyTimes[trophy];
		}
		return 0;
	}

	public void RestartLevel() {
		ClearObjects();
		GenerateObjects(map.ObjectGroups);
		GameManager.manager.MapGenerationCallBack();
	}

	/// <summary>
	/// Generates a map from TMX map file.
	/// </summary>
	/// <param name="tmxMap">The parsed TMX map to generate.</param>
	public void Generate(TmxMap tmxMap){
		//Our tmx map file, parsed with the TmxMapClass;
		map = tmxMap;
		vertical_tiles = map.Height;
		tile_width = map.TileWidth;
		tile_height = map.TileHeight;

		try{
			//Set the map title to the value of property "Title"
			mapTitle = map.Properties["Title"];
		} catch (System.Collections.Generic.KeyNotFoundException) {
			//If the map doesn't define the title property, just set it to something predefined
			mapTitle = "NOTITLE";
			Debug.Log("ERROR: Map doesn't have property \"Title\"");
		}


		//Dictionary for storing readable tiles
		tiles = new Dictionary<int, GameObject>();
        shadowedTiles = new Dictionary<int, GameObject>();
		fullSprites = new Dictionary<int, Texture2D>();


		LoadSprites(map.Tilesets);
		GenerateTiles(map.Layers);
		GenerateObjects(map.ObjectGroups);

		//Test if the Time Map properties are defined, and if they are, save them
		List<string> keys = new List<string>(trophyTimes.Keys);
		for(int i = 0; i < keys.Count; i++) {
			string key = keys[i];
			if(map.Properties.ContainsKey(key)) {
				trophyTimes[key] = IntParseFast(map.Properties[key]);
			}
		}

		if(map.Properties.ContainsKey("LightLevel")) {
			if(map.Properties["LightLevel"] == "Low") {
				globalLight.intensity = .4f;
			} else if(map.Properties["LightLevel"] == "Disabled") {
				globalLight.enabled = false;
			} else {
				globalLight.intensity = IntParseFast(map.Properties["LightLevel"])/100f;
			}
		}

		if(map.Properties.ContainsKey("Friction")) {
			friction = IntParseFast(map.Properties["Friction"]);
		}

		GameManager.manager.MapGenerationCallBack();

		//If the map has LightLevel property, add a spotlight to the vehicle
		if(map.Properties.ContainsKey("LightLevel")) {
			GameObject spotLight = Instantiate(Resources.Load("SpotLight"), Vector3.zero, Quaternion.identity) as GameObject;
			spotLight.transform.SetParent(GameManager.manager.vehicleInstance.transform, false);
			GameManager.manager.vehicleInstance.GetComponent<SpriteRenderer>().material = diffuseMaterial;
			GameManager.manager.vehicleInstance.GetComponent<Driver>().dsr.material = diffuseMaterial;
		}
	}

	//Load correct sprites for tilesets
	private void LoadSprites(TmxTilesetList tilesets) {
		tileSprites = new Dictionary<int, Sprite[]>();
		firstGids = new int[tilesets.Count];
			
		//For all the tilesets
		for(int i = 0; i < tilesets.Count; i++) {
			//Make sure the map file desnt point to somewhere outside resources folder
			string path = tilesets[i].Image.Source;
			string sub = "Resources/";
			int idx = path.IndexOf(sub) + sub.Length;
			path = path.Substring(idx, path.Length - idx);

			//Cut the ".png" ending off in linux
			idx = path.LastIndexOf(".");
			path = path.Substring(0, idx);

			//Get the first gid of the tileset, which is used as its ID
			int firstGid = tilesets[i].FirstGid;
			firstGids[i] = firstGid;

			//Load spritesheet and individual tiles
			Object[] spriteList = Resources.LoadAll(path);

			try{
				tileSprites[firstGid] = new Sprite[spriteList.Length-1];
			} catch (System.OverflowException) {
				Debug.Log("ERROR: Spritesheet \"" + path + "\" is missing! Check filenames!");
				tileSprites[firstGid] = new Sprite[0];
				continue;
			}

			//First arrayitem is the parent texture of individual tiles, always 
			//0 in Array.
			fullSprites[firstGid] = spriteList[0] as Texture2D;
			
			for(int j = 1; j < spriteList.Length; j++) {
				//Save the sprite to the spriteSheet array with same index as
				//the sprite had on the spritesheet file. With number 1, the index
				//is 0, since the first index of the array is the parent texture.
				tileSprites[firstGid][j - 1] = spriteList[j] as Sprite;
			}
		}
	}
		
	//Find the first gid of the tileset that contains the given gid
	private int FindTileSetId(int gid) {
		for (int i = firstGids.Length-1; i >= 0; i--)
			if (gid >= firstGids[i]) {
				return firstGids[i];
			}
		
		return -1;
	}

	private TmxTileset FindTileSet(int firstGid) {
		for (int i = 0; i < map.Tilesets.Count; i++) {
			TmxTileset tileset = map.Tilesets[i];
			if (tileset.FirstGid == firstGid) {
				return tileset;
			}
		}
		return null;
	}

	public void ClearObjects() {
		for(int i = 0; i < ObjectContainer.transform.childCount; i++) {
			Destroy(ObjectContainer.transform.GetChild(i).gameObject);
		}
	}

	private Vector3 CalculateTilePosition(TmxLayerTile tile, int tileSetId) {
		float x = tile.X;
		float y = vertical_tiles - tile.Y;
		
		int width = tile_width;
		int height = tile_height;
		
		//If the tile is from a tileset that has larger tiles, generate it from the
		//bottom left corner, instead of top left.
		if(tileSetId != -1) {
			TmxTileset tileSet = FindTileSet(tileSetId);
			height = tileSet.TileHeight;
			width = tileSet.TileWidth;
			
			if(width > tile_width) {
				x +=  (width/tile_width-1)/2f;
			}
			if(height > tile_height) {
				y +=  (height/tile_height-1)/2f;
			}
		}
		
		return new Vector3(x, y, 0);
	}

	private int DetermineSpriteID(bool random, bool wall, int tileId, int tileSetId, string layerName) {
		int spriteId = -1;
		if(wall && random) {
			//If its a wall, try to map it correctly with the right sprite
			int num_in_row = 5;
			int wallIdx = (tileId - tileSetId)/num_in_row;
			if(wallIdx >= 9){
				wallIdx += (tileId-tileSetId)%num_in_row;
			}
			
			//If the wall tileset makes sense with my broken map, use it
			if(wallIdx < 9) {
				spriteId = Random.Range(wallIdx * num_in_row, wallIdx * num_in_row + num_in_row);
			} else {
				//Else make it always the same
				spriteId = tileId - tileSetId;
			}
		}
		
		//if we havent found the sprite id yet
		if(random && spriteId == -1) {
			spriteId = Random.Range(0, tileSprites[tileSetId].Length);
		} 
		//if we still havent found the sprite id
		if(spriteId == -1) {
			//Just use the one defined in the map file
			spriteId = tileId - tileSetId;
		}
		try{
			return spriteId;
		} catch {
			Debug.Log("ERROR: Tile \"" + spriteId + "\" (" + tileId + ") on layer \"" + layerName + "\" isn't properly imported.");
			return -1;
		}
	}

	private Sprite DetermineSprite(bool random, bool wall, int tileId, int tileSetId, string layerName) {
		int spriteId = -1;
		try {
			spriteId = DetermineSpriteID(random, wall, tileId, tileSetId, layerName);
			return tileSprites[tileSetId][spriteId];
		} catch {
			Debug.Log("ERROR: Tile \"" + spriteId + "\" (" + tileId + ") on layer \"" + layerName + "\" isn't properly imported.");
			return null;
		}
	}

	//Generate tiles from tmxLayers
	public void GenerateTiles(TmxLayerList tileLayers) {
		SecretWallContainer secretWallContainer = null;
		int waterLayer = LayerMask.NameToLayer("Water");

		for(int layerIdx = 0; layerIdx < tileLayers.Count; layerIdx++) {
			TmxLayer layer = tileLayers[layerIdx];
			PropertyDict layerProperties = layer.Properties;
			GameObject layerContainer;
			int meshTileSetId = 0;
			//Copies are made only of tiles of this layer, which were set up by its properties
			tiles.Clear();
			shadowedTiles.Clear();

			//Layers rendered as a single mesh
			bool meshLayer = layerProperties.ContainsKey("Mesh") ||
				(layerProperties.ContainsKey("Material") && layerProperties["Material"] == "NoAlpha");
			bool hazardLayer = layerProperties.ContainsKey("Lava") ||
				layerProperties.ContainsKey("Ravine") ||
				layerProperties.ContainsKey("Water");

			if(meshLayer) {
				meshTiles = new List<MeshTile>();
			}

			//Create the container of the layer
			if(layerProperties.ContainsKey("Ravine")) {
				layerContainer = Instantiate(Resources.Load("RavineContainer"), Vector3.zero, Quaternion.identity) as GameObject;
				layerContainer.transform.parent = transform;
			} else if(layerProperties.ContainsKey("Wall")) {
				layerContainer = Instantiate(mapObjectContainer, Vector3.zero, Quaternion.identity) as GameObject;
				layerContainer.name = layer.Name;
				layerContainer.transform.parent = WallContainer.transform;
			} else {
				layerContainer = Instantiate(mapObjectContainer, Vector3.zero, Quaternion.identity) as GameObject;
				layerContainer.name = layer.Name;
				layerContainer.transform.parent = TileContainer.transform;
			}

			int tileCount = layer.Tiles.Count;
			for(int i = 0; i < tileCount; i++) {
				int gid = layer.Tiles[i].Gid;
				//Empty tile
				if(gid == 0) {
					continue;
				}

				GameObject tile = null;
				int tileSetId = FindTileSetId(gid);
				Vector3 tilePos = CalculateTilePosition(layer.Tiles[i], tileSetId);

				if(layerProperties.ContainsKey("Wall")) {
					SpriteRenderer wallSr = null;
					int num_in_row = 5;
					int wallIdx = (gid - tileSetId)/num_in_row;

					if(layerProperties["Wall"] == "1") {
						if(wallIdx >= 9) {
							wallIdx += (gid - tileSetId)%num_in_row;
						}

						if(hazardLayer) {
							tile = Instantiate(lavaWalls[wallIdx], tilePos, Quaternion.identity) as GameObject;
							if(layerProperties.ContainsKey("Ravine")) {
								tile.tag = "Ravine";
							} else if(layerProperties.ContainsKey("Lava")) {
								tile.tag = "Lava";
							} else if(layerProperties.ContainsKey("Water")) {
								tile.tag = "Water";
							}
						} else {
							tile = Instantiate(walls[wallIdx], tilePos, Quaternion.identity) as GameObject;
						}
						wallSr = tile.GetComponent<SpriteRenderer>();
						wallSr.sprite = DetermineSprite(layerProperties.ContainsKey("Random"), true, gid, tileSetId, layer.Name);
					} else if(layerProperties["Wall"] == "Square") {
						tile = Instantiate(walls[4], tilePos, Quaternion.identity) as GameObject;
						wallSr = tile.GetComponent<SpriteRenderer>();
						wallSr.sprite = DetermineSprite(layerProperties.ContainsKey("Random"), false, gid, tileSetId, layer.Name);
					} else if(layerProperties["Wall"] == "Secret") {
						//All secret walls of the map share one container
						if(secretWallContainer == null) {
							GameObject containerObject = Instantiate(mapObjectContainer, Vector3.zero, Quaternion.identity) as GameObject;
							secretWallContainer = containerObject.AddComponent<SecretWallContainer>();
							secretWallContainer.name = "SecretWallContainer";
							secretWallContainer.transform.parent = layerContainer.transform;
						}
						GameObject secretWall = Instantiate(walls[4], tilePos, Quaternion.identity) as GameObject;
						secretWall.GetComponent<BoxCollider2D>().isTrigger = true;
						wallSr = secretWall.GetComponent<SpriteRenderer>();
						wallSr.sprite = DetermineSprite(layerProperties.ContainsKey("Random"), true, gid, tileSetId, layer.Name);
						secretWall.AddComponent<SecretWall>().Init(secretWallContainer, wallSr, secretAnim);
						secretWall.transform.parent = secretWallContainer.transform;
						if(map.Properties.ContainsKey("LightLevel")) {
							wallSr.material = diffuseMaterial;
						}
					}

					if(tile != null) {
						tile.transform.parent = layerContainer.transform;
					}
					if(wallSr != null) {
						wallSr.sortingOrder = WallSortingOrder + layerIdx + 1;
					}

					//Hazard walls can be driven into, so their colliders are triggers (secret walls are triggers already)
					if(hazardLayer && tile != null) {
						if(layerProperties.ContainsKey("Lava")) {
							tile.layer = waterLayer;
						}
						PolygonCollider2D polygonCollider = tile.GetComponent<PolygonCollider2D>();
						if(polygonCollider != null) {
							polygonCollider.isTrigger = true;
						} else {
							BoxCollider2D boxCollider = tile.GetComponent<BoxCollider2D>();
							if(boxCollider != null) {
								boxCollider.isTrigger = true;
							}
						}
						wallSr.sortingOrder = TileSortingOrder * (layerIdx + 1);
					}
				} else if(meshLayer) {
					bool wall = false;
					bool random = false;
					if(layerProperties.ContainsKey("Random")) {
						random = true;
						if(layerProperties["Random"] == "Wall") {
							wall = true;
						}
					}
					meshTileSetId = FindTileSetId(gid);
					int spriteId = DetermineSpriteID(random, wall, gid, tileSetId, layer.Name);
					meshTiles.Add(new MeshTile(spriteId, (int) tilePos.x, (int) tilePos.y));
				} else {
					bool spawn = true;
					if(layerProperties.ContainsKey("SpawnChance") &&
						Random.Range(0f, 1f) > IntParseFast(layerProperties["SpawnChance"])/100f) {
						spawn = false;
					}

					if(spawn) {
						SpriteRenderer shadowSr = null;
						bool shadow = layerProperties.ContainsKey("Shadow");

						//If a tile with the same gid was already generated on this layer, copy it
						if((!shadow && tiles.ContainsKey(gid - 1)) || (shadow && shadowedTiles.ContainsKey(gid - 1))) {
							if(shadow) {
								tile = Instantiate(shadowedTiles[gid - 1], tilePos, Quaternion.identity) as GameObject;
							} else {
								tile = Instantiate(tiles[gid - 1], tilePos, Quaternion.identity) as GameObject;
							}
							SpriteRenderer copySr = tile.GetComponent<SpriteRenderer>();
							if(copySr == null) {
								copySr = tile.GetComponent<GroundTileWithShadow>().sr;
							}

							if(layerProperties.ContainsKey("Top")) {
								copySr.sortingOrder = TopSortingOrder - IntParseFast(layerProperties["Top"])*10 + layerIdx;
							} else {
								copySr.sortingOrder = TileSortingOrder * (layerIdx + 1);
							}

							if(layerProperties.ContainsKey("Random")) {
								copySr.sprite = DetermineSprite(true, layerProperties["Random"] == "Wall", gid, tileSetId, layer.Name);
							}

							if(shadow) {
								shadowSr = tile.transform.GetChild(0).GetComponent<SpriteRenderer>();
								shadowSr.sprite = copySr.sprite;
								shadowSr.sortingOrder = copySr.sortingOrder - 1;
							}
						} else {
							if(shadow) {
								tile = Instantiate(groundTileWithShadow, tilePos, Quaternion.identity) as GameObject;
								BoxCollider2D boxCollider = tile.GetComponent<BoxCollider2D>();
								if(boxCollider != null) {
									TmxTileset tileSet = FindTileSet(tileSetId);
									int height = tileSet.TileHeight;
									int width = tileSet.TileWidth;
									boxCollider.size = new Vector2(width/tile_width - 1f, height/tile_height - 1f);
								}
							} else {
								tile = Instantiate(groundTile, tilePos, Quaternion.identity) as GameObject;
							}

							SpriteRenderer tileSr = tile.GetComponent<SpriteRenderer>();
							bool wall = false;
							bool random = false;
							if(layerProperties.ContainsKey("Random")) {
								random = true;
								if(layerProperties["Random"] == "Wall") {
									wall = true;
								}
							}

							if(layerProperties.ContainsKey("Animation")) {
								Animator animator = tile.GetComponent<Animator>();
								animator.runtimeAnimatorController = tileAnim;
								tileSr = tile.GetComponent<GroundTileWithShadow>().sr;
							}
							if(tileSr == null) {
								tileSr = tile.GetComponent<GroundTileWithShadow>().sr;
							}

							tileSr.sprite = DetermineSprite(random, wall, gid, tileSetId, layer.Name);

							if(layerProperties.ContainsKey("Top")) {
								tileSr.sortingOrder = TopSortingOrder - IntParseFast(layerProperties["Top"])*10 + layerIdx;
							} else {
								tileSr.sortingOrder = TileSortingOrder * (layerIdx + 1);
							}
							tile.name = tileSetId.ToString();

							//Save the tile for copying
							if(shadow) {
								shadowSr = tile.transform.GetChild(0).GetComponent<SpriteRenderer>();
								shadowSr.sprite = tileSr.sprite;
								shadowSr.sortingOrder = tileSr.sortingOrder - 1;
								shadowedTiles[gid - 1] = tile;
							} else {
								tiles[gid - 1] = tile;
							}

							if(layerProperties.ContainsKey("BecomeTransparent")) {
								tile.GetComponent<BecomeTransparent>().enabled = true;
							}
						}
						tile.transform.parent = layerContainer.transform;

						if(layerProperties.ContainsKey("RandomRotation")) {
							if(shadow) {
								//Keep the shadow in the same direction after rotating the tile
								float offsetMultiplier = IntParseFast(layerProperties["Shadow"])/100f;
								Vector3 dirForward = tile.transform.TransformDirection(Quaternion.AngleAxis(25, Vector3.right) * tile.transform.forward);
								Vector3 shadowPos = tile.transform.position + offsetMultiplier * dirForward;
								tile.transform.eulerAngles = new Vector3(0, 0, Random.Range(0f, 359f));
								shadowSr.gameObject.transform.localEulerAngles = transform.localEulerAngles;
								shadowSr.transform.position = shadowPos;
							} else {
								tile.transform.eulerAngles = new Vector3(0, 0, Random.Range(0f, 359f));
							}
						}

						if(layerProperties.ContainsKey("ScatterRange")) {
							float scatter = IntParseFast(layerProperties["ScatterRange"])/100f;
							float yy = tile.transform.position.y + Random.Range(-scatter, scatter);
							float xx = tile.transform.position.x + Random.Range(-scatter, scatter);
							tile.transform.position = new Vector3(xx, yy, 0);
						}
					}
				}

				if(tile != null) {
					//If there is light level defined, use a material that supports lights
					if(map.Properties.ContainsKey("LightLevel")) {
						SpriteRenderer lightSr = tile.GetComponent<SpriteRenderer>();
						if(lightSr != null) {
							lightSr.material = diffuseMaterial;
						}
					}

					if(layerProperties.ContainsKey("TriggerId")) {
						if(layerProperties.ContainsKey("TriggerType")) {
							if(layerProperties["TriggerType"] == "InstantShow") {
								tile.AddComponent<InstantShow>().triggerId = IntParseFast(layerProperties["TriggerId"]);
							} else if(layerProperties["TriggerType"] == "SlowShow") {
								tile.AddComponent<SlowShow>().triggerId = IntParseFast(layerProperties["TriggerId"]);
							}
						} else {
							tile.AddComponent<TriggeredObject>().triggerId = IntParseFast(layerProperties["TriggerId"]);
						}
						tile.gameObject.tag = "TriggeredObject";
					}

					if(layerProperties.ContainsKey("Layer")) {
						if(layerProperties["Layer"] == "Water") {
							tile.layer = waterLayer;
						} else {
							tile.layer = LayerMask.NameToLayer(layerProperties["Layer"]);
						}
					}

					if(layerProperties.ContainsKey("Material")) {
						SpriteRenderer materialSr = tile.GetComponent<SpriteRenderer>();
						if(materialSr != null) {
							if(layerProperties["Material"] == "NoAlpha") {
								materialSr.material = noAlphaMaterial;
							} else {
								materialSr.material = Resources.Load("Materials/" + layerProperties["Material"]) as Material;
							}
						}
					}
				}
			}

			//Build the mesh tilemap of the layer
			if(meshLayer) {
				GameObject meshObject = Instantiate(Resources.Load("MeshTileMap")) as GameObject;
				MeshTileMap meshTileMap = meshObject.GetComponent<MeshTileMap>();

				if(layerProperties.ContainsKey("Layer")) {
					if(layerProperties["Layer"] == "Water") {
						meshObject.layer = waterLayer;
					} else {
						meshObject.layer = LayerMask.NameToLayer(layerProperties["Layer"]);
					}
				}

				if(meshTileSetId == 0) {
					Debug.Log("PANIC!");
					//A mesh layer without tiles has nothing to build
					Destroy(meshObject);
					continue;
				}

				TmxTileset meshTileSet = FindTileSet(meshTileSetId);
				float tileFraction = 1f / (meshTileSet.Image.Width / meshTileSet.TileWidth).Value;

				Material material;
				if(layerProperties.ContainsKey("Material") && layerProperties["Material"] == "NoAlpha") {
					material = noAlphaMaterial;
				} else if(layerProperties.ContainsKey("Material")) {
					material = Resources.Load("Materials/" + layerProperties["Material"]) as Material;
				} else {
					material = map.Properties.ContainsKey("LightLevel") ? diffuseMaterial : noAlphaMaterial;
				}

				meshTileMap.Init(tileFraction, material, fullSprites[meshTileSetId], meshTiles);
				meshObject.transform.parent = transform;
			}
		}
	}

	//Calculate the position of a rotated object
	private Vector2 CalculateRotatedObjectPos(TmxObjectGroup.TmxObject mapObject) {
		float halfWidth = (float) mapObject.Width/2f;
		float halfHeight = (float) mapObject.Height/2f;
		float x = (float) mapObject.X;
		float y = (float) mapObject.Y;
		float angle = Mathf.Deg2Rad * (float) mapObject.Rotation;
		float cos = Mathf.Cos(-angle);
		float sin = Mathf.Sin(-angle);

		//Center of the rotated object
		float centerX = x + (halfWidth*cos - halfHeight*sin);
		float centerY = y - (halfWidth*sin + halfHeight*cos);

		//Rotate the corner around the center
		float dx = x - centerX;
		float dy = y - centerY;
		return new Vector2(cos*dx - sin*dy + centerX, sin*dx + cos*dy + centerY);
	}

	//Generate objects from tmxObjectGroups
	public void GenerateObjects(TmxObjectGroupList objectGroups) {
		int groupCount = objectGroups.Count;
		objects = new GameObject[groupCount];
		totalPowerups = 0;

		for(int j = 0; j < groupCount; j++) {

			int objectCount = objectGroups[j].Objects.Count;
			//Get the DataDict of the objectLayers
			PropertyDict objectProperties = objectGroups[j].Properties;		

			//Load the prefab based on layers prefab name
			Object prefab;
			try{
				prefab = Resources.Load("Objects/" + objectProperties["Prefab"]);
			} catch (KeyNotFoundException){
				Debug.Log("ERROR: Object Layer \"" + objectGroups[j].Name + "\" doesn't have Prefab property.");
				continue;
			}
			

			//Create the "sublayer" to ObjectContainer GameObject
			GameObject objectLayer = Instantiate(mapObjectContainer, Vector3.zero, Quaternion.identity) as GameObject;
			objectLayer.name = objectGroups[j].Name;
			objectLayer.transform.parent = ObjectContainer.transform;

			for(int i = 0; i < objectCount; i++) {

				TmxObjectGroup.TmxObject mapObject = objectGroups[j].Objects[i];
				int gid = 0;
				float x = (float) mapObject.X/(float) tile_width;
				float y = vertical_tiles - (float) mapObject.Y/(float) tile_height + 1f;

				//If the object has rotation, calculate its new position
				if(mapObject.Rotation != 0) {
					Vector2 pos = CalculateRotatedObjectPos(mapObject);
					x = pos.x / (float) tile_width;
					y = vertical_tiles - pos.y / (float) tile_height + 1f;
				} 

				//Get tileset id and calculate position for the parsed object
				int objTsetId = -1;
				if(mapObject.Tile != null) {
					gid = mapObject.Tile.Gid;

					objTsetId = FindTileSetId(gid);
					int height = tile_height;
					int width = tile_width;
					if(objTsetId != -1) {
						TmxTileset tileSet = FindTileSet(objTsetId);
						height = tileSet.TileHeight;
						width = tileSet.TileWidth;
						if(width > tile_width) {
							x +=  (width/tile_width-1)/2f;
						}
						if(height > tile_height) {
							y +=  (height/tile_height-1)/2f;
						}
					}
				} else {
					//Test object without image for debugging
					x += .5f;
					y += -1.5f;
				}
				//Calculate position
				Vector3 objectPos = new Vector3(x,y,0);

				//Instantiate the object
				GameObject go;
				//If its the first time this layer is encountered, load its prefab
				if(objects[j] != null) {
					go = Instantiate(objects[j], objectPos, Quaternion.identity) as GameObject;
					if(mapObject.Rotation != 0) {
						go.transform.eulerAngles = new Vector3(0, 0, -(float) mapObject.Rotation);
					}
				} else {
					try{
						go = Instantiate(prefab, objectPos, Quaternion.identity) as GameObject;
						if(mapObject.Rotation != 0) {
							go.transform.eulerAngles = new Vector3(0, 0, -(float) mapObject.Rotation);
						}
					} catch (System.ArgumentException) {
						//If argument exception is thrown it has incorrect prefab name defined
						Debug.Log("ERROR: Layer \"" + objectGroups[j].Name + "\" probably has an incorrect Prefab name.");
						continue;
					}
					//Save it for the next time for optimalization
					objects[j] = go;
					//If the layer should have shadow, make a child for it
					if(objectProperties.ContainsKey("Shadow")) {
						//Offset of the shadow, set it with a keyvalue pair
						float offsetMultiplier = IntParseFast(objectProperties["Shadow"])/100f;

						GameObject shadowContainer = Instantiate(mapObjectContainer, Vector3.zero, Quaternion.identity) as GameObject;
						shadowContainer.name = "Shadow";
						shadowContainer.transform.SetParent(go.transform, false);
						shadowContainer.AddComponent<SpriteRenderer>();
						SpriteRenderer shadowSr = shadowContainer.GetComponent<SpriteRenderer>();
						shadowSr.color = new Color(0,0,0, 150f/255f);

						//Get the "forward" facing direction of object's transform, by facing down and rotated by 25 degrees.
	                    Vector3 dirForward = go.transform.TransformDirection(Quaternion.AngleAxis(25, Vector3.right) * go.transform.forward);
	                    shadowContainer.transform.position = go.transform.position + offsetMultiplier * dirForward;
                	}

				}

				//Don't do this part to objects rendered by individual sprites
				if(gid != 0) {
					//Load tileset and its sprites
					int tileSetId = FindTileSetId(gid);

					SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
					if(sr != null) {
						//Hides the sprite if the property Invisible is defined
						if(objectProperties.ContainsKey("Invisible")) {
							sr.enabled = false;
						} else if (!objectProperties.ContainsKey("IgnoreSprite")) {
							//Load the sprite, if error occurs, show the problem
							try{
								sr.sprite = tileSprites[tileSetId][gid - tileSetId];
							} catch (System.IndexOutOfRangeException) {
								Debug.Log("ERROR: Object Layer \"" + objectGroups[j].Name + "\" probably has tiles that haven't been properly imported.");
							}
						}
						
						//If the property Top is set, set it to top layer
						if(objectProperties.ContainsKey("Top")) {
							sr.sortingOrder = TopSortingOrder - IntParseFast(objectProperties["Top"])*10 + j;
						} else {
							sr.sortingOrder = ObjectSortingOrder + j;
						}

						if(objectProperties.ContainsKey("Shadow")) {
							GameObject shadow = go.transform.Find("Shadow").gameObject;
							SpriteRenderer shadowSr = shadow.GetComponent<SpriteRenderer>();
							shadowSr.sprite = sr.sprite;
							shadowSr.sortingOrder = sr.sortingOrder - 1;
						}

						//If there is light level defined we should set a sprite renderer
						//using a material that supports lights.
						if(map.Properties.ContainsKey("LightLevel")) {
							sr.material = diffuseMaterial;
						}
					}
				}
				go.transform.parent = objectLayer.transform;

				//Each prefab has different properties, handle them here
				//Add start and end points to director
				if(objectProperties["Prefab"] == "Start") {
					StartSpot startSpot = go.GetComponent<StartSpot>();
					startSpot.startType = MapGenerator.IntParseFastType(mapObject.Type);

					if(mapObject.Properties.ContainsKey("Rotation")) {
						startSpot.rotation = mapObject.Properties["Rotation"];
					}
				} else if(objectProperties["Prefab"] == "End") {
					EndSpot endSpot = go.GetComponent<EndSpot>();
					endSpot.endType = MapGenerator.IntParseFastType(mapObject.Type);
				} else if(objectProperties["Prefab"] == "Trigger") {
					Trigger trigger = go.GetComponent<Trigger>();
					float widthTiles = (float)mapObject.Width/(float) tile_width;
					float heightTiles = (float)mapObject.Height/(float) tile_height;
					Vector3 scale = new Vector3(widthTiles, heightTiles, 1);
					trigger.Init(IntParseFast(objectProperties["TriggerId"]), 
						objectProperties.ContainsKey("TriggerIndicator"),
						scale);
				} else if(objectProperties["Prefab"] == "SecretArea") {
					go.transform.localScale = new Vector3(((float) mapObject.Width) / (float)tile_width, 
						((float) mapObject.Height) / (float)tile_height, 1f);
					go.GetComponent<SecretArea>().Init(mapTitle, mapObject.Type);
				
				//if the object is some kind of trigger object
				} else if(objectProperties.ContainsKey("TriggerId")) {
					TriggeredObject triggeredObject = go.GetComponent<TriggeredObject>();
					if(triggeredObject != null) {
						triggeredObject.triggerId = IntParseFast(objectProperties["TriggerId"]);
					}
					go.tag = "TriggeredObject";
				} else if(objectProperties["Prefab"] == "Border" || 
						objectProperties["Prefab"] == "SmallLavaLight" ||
						objectProperties["Prefab"] == "Cavelight") {
					float width = (float) mapObject.Width/(float) tile_width;
					float height = (float) mapObject.Height/(float) tile_height;
					go.transform.localScale = new Vector3(width, height, 1);

					float xx = go.transform.position.x;
					float yy = go.transform.position.y;
					if(width > 2) {
						xx += (width-2)/2f;
					} else {
						xx -= .5f;
					}
					if(height > 2) {
						yy -= (height-2)/2f;
					} else {
						yy += .5f;	
					}
					go.transform.position = new Vector3(xx,yy, 1);
				} else if(objectProperties["Prefab"] == "Powerup") {
					totalPowerups++;
				} else if(objectProperties["Prefab"] == "TriggerIndicatorTarget") {
					go.GetComponent<TriggeredObject>().triggerId = IntParseFast(objectProperties["TriggerId"]);
				}
				if(objectProperties["Prefab"] == "RollingStoneTrigger" ||
					objectProperties["Prefab"] == "SnowManSkiier") {
					if(objectProperties.ContainsKey("AmmoSpeed")) {
						go.transform.GetChild(0).GetComponent<AmmoSpawner>().ammoSpeed = IntParseFast(objectProperties["AmmoSpeed"]);
					}
				}
			}
		}
	}


	public static int IntParseFastType(string value) {
		int result = 0;
		if(value == string.Empty || value == " ") {
			result = -1;
		} else {
			try{
				for (int i = 0; i < value.Length; i++)
				{
				    result = 10*result + (value[i] - 48);
				}
			} catch (System.NullReferenceException) {
				result = -1;
			}
		}
	    return result;
	}

	public static int IntParseFast(string value) {
		int result = 0;
		try{
			for (int i = 0; i < value.Length; i++)
			{
			    result = 10*result + (value[i] - 48);
			}
		} catch (System.NullReferenceException) {
			result = -1;
		}
	    return result;
	}
}
