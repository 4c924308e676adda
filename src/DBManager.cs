using UnityEngine;
using System.Collections.Generic;
using SQLite;

public class OptionsInt
{
	public OptionsInt() {
	}

	[UniqueAttribute] // Can't have two with same name
	[PrimaryKey]
	public string name { get; set; }

	public int value { get; set; }

	public override string ToString ()
	{
		return string.Format ("[OptionsInt: name={0}, value={1}]", name, value);
	}
}

public class OptionsString
{
	public OptionsString() {
	}

	[PrimaryKey]
	[UniqueAttribute] // Can't have two with same name
	public string name { get; set; }

	public string value { get; set; }

	public override string ToString ()
	{
		return string.Format ("[OptionsString: name={0}, value={1}]", name, value);
	}
}

public class DBManager : MonoBehaviour {

	//SQLiteConnection instance
	private SQLiteConnection _connection;

	//Dictionary of [Name - Value] of options
	private Dictionary<string, string> stringOptions = new Dictionary<string, string>();
 	private Dictionary<string, int> intOptions = new Dictionary<string, int>();

	//Dictionary of [Name - Value] of options that should be overwritten later
	private Dictionary<string, string> updatedStrings = new Dictionary<string, string>();
	private Dictionary<string, int> updatedInts = new Dictionary<string, int>();


	public void Init() {
		//Database over different platforms
		// http://stackoverflow.com/questions/12753544/reading-in-sqlite-database-to-unity3d

		string dbName = "gekkorace.db";
		string persistentPath = string.Format("{0}/{1}", Application.persistentDataPath, dbName);
		float waitedSeconds = 0f;
		bool isTimedOut = false;
		if (!System.IO.File.Exists(persistentPath)) {
			
			Debug.Log("Database not in Persistent path");
			
			// Load database from stream
			#if UNITY_EDITOR
			var loadDb = new WWW("file://" + Application.dataPath + "/" + dbName);  // this is the path to your StreamingAssets in the editor (stream)
			#elif UNITY_ANDROID		
			var loadDb = new WWW("jar:file://" + Application.dataPath + "!/assets/" + dbName);  // this is the path to your StreamingAssets on android (stream)
			#elif UNITY_IOS
			var loadDb = new WWW("file://" + Application.dataPath + "/Raw/" + dbName);  // this is the path to your StreamingAssets on iOS (stream)
			#else
			var loadDb = new WWW("file://" + Application.dataPath + "/StreamingAssets/" + dbName);  // this is the path to your StreamingAssets on desktop (stream)
			#endif
			System.Diagnostics.Stopwatch waitClock = System.Diagnostics.Stopwatch.StartNew();
		// then save to Application.persistentDataPath
			while (!loadDb.isDone) {
				waitedSeconds = (float)waitClock.Elapsed.TotalSeconds;
				
				if(waitedSeconds >= 5f) {
					isTimedOut = true;
					break;
				}
			}
			
			if(!isTimedOut) {
				System.IO.File.WriteAllBytes(persistentPath, loadDb.bytes);
			} else {
				//Just go with the original db, something is wrong
			}
			loadDb.Dispose();
			
			Debug.Log("Database written");
		}
		
		string fileName = persistentPath;
		
		if(isTimedOut) {
			try {
				_connection = new SQLiteConnection(fileName, SQLiteOpenFlags.ReadWrite |SQLiteOpenFlags.Create, false);
				CreateDB();	// We just made this one from the start.
			} catch (System.ArgumentException e) {
				//Path not found?
				throw;
			} catch (SQLiteException e) {
				//Problem opening database
				throw;
			}
		} else {
			try {
				_connection = new SQLiteConnection(fileName, SQLiteOpenFlags.ReadWrite |SQLiteOpenFlags.Create, false);
			} catch (System.ArgumentException e) {
				//Path not found?
				throw;
			} catch (SQLiteException e) {
				//Problem opening database
				throw;
			}
		}

		UpdateStrings ();
		UpdateInts ();
	}

	public void CreateDB() {
		_connection.Query<OptionsInt>("CREATE TABLE 'OptionsInt'('name' varchar primary key not null , 'value' integer );");
		_connection.Query<OptionsString>("CREATE TABLE 'OptionsString'( 'name' varchar primary key not null , 'value' varchar );");
	}

	public void DropAll() {
		_connection.Query<OptionsInt>("DROP TABLE 'OptionsInt';");
		_connection.Query<OptionsString>("DROP TABLE 'OptionsString';");
	}


	//--------- Shortcut Methods

	public int GetTrackFinishCount(string mapPath) {
		return GetIntOption (mapPath + "-playthrough");
	}

	public int FinishTrack(string mapPath) {
		int playthrough = GetIntOption (mapPath + "-playthrough");
		playthrough++;
		SetIntOption (mapPath + "-playthrough", playthrough);
		return playthrough;
	}

	public int GetGold() {
		return GetIntOption ("GoldAmount");
	}

	public int UpdateGold(int newGold) {
		int gold = GetIntOption ("GoldAmount");
		gold += newGold;

		if(gold < 0) {
			return -1;
		}

		SetIntOption ("GoldAmount", gold);

		return gold;
	}

	public Trophy GetTrackTrophy(string mapPath) {
		return (Trophy)GetIntOption (mapPath + "-trophy");
	}

	public void SetTrackTrophy(string mapPath, Trophy trophy) {
		SetIntOption (mapPath + "-trophy", (int)trophy);
	}

	//--------- Cache functions

	public void UpdateInts() {
		var rows = _connection.Query<OptionsInt>("SELECT * FROM 'OptionsInt';");

		for(int i = 0; i < rows.Count; i++) {
			OptionsInt opt = rows[i];
			intOptions[opt.name] = opt.value;
		}
	}

	public void UpdateStrings() {
		var rows = _connection.Query<OptionsString>("SELECT * FROM 'OptionsString';");
		
		for(int i = 0; i < rows.Count; i++) {
			OptionsString opt = rows[i];
			stringOptions[opt.name] = opt.value;
		}
	}

	//----- Accessors for the internal database
	
	private string GetStringOption(string name) {
		if (stringOptions.ContainsKey (name)) {
			return stringOptions[name];
		}
		
		return string.Empty;
	}
	
	private int GetIntOption(string name) {
		if (intOptions.ContainsKey(name)) {
			return intOptions[name];
		}
		
		return 0;
	}

	//----- Modifiers for the internal database


	private void SetStringOption(string name, string value) {
 		updatedStrings[name] = value;
		stringOptions[name] = value;
	}
	
	private void SetIntOption(string name, int value) {
		updatedInts[name] = value;
		intOptions[name] = value;
	}

	//Write all changes of updated[] dictionaries to the DB
	public void WriteAllChanges() {
		foreach (KeyValuePair<string, string> kv in updatedStrings) {
			
			var findQuery = _connection.Table<OptionsString>().Where(x => x.name == kv.Key);
			if(findQuery.Count() <= 0) {
				
				// Insert
				OptionsString opt = new OptionsString(){name = kv.Key, value = kv.Value};
				try {
					_connection.Insert(opt);
				} catch(SQLiteException e) {
					Debug.Log("DB ERROR: " + e.Message);
				}
				
			} else {
				
				// Update
				var row = findQuery.First();
				row.value = kv.Value;
				
				try {
					_connection.Update(row);
				} catch(SQLiteException e) {
					Debug.Log("DB ERROR: " + e.Message);
				}
				
			}
		}
		updatedStrings.Clear ();

		foreach (KeyValuePair<string, int> kv in updatedInts) {
			
			var findQuery = _connection.Table<OptionsInt>().Where(x => x.name == kv.Key);
			if(findQuery.Count() <= 0) {
			
				// Insert
				OptionsInt opt = new OptionsInt(){name = kv.Key, value = kv.Value};
				try {
					_connection.Insert(opt);
				} catch(SQLiteException e) {
					Debug.Log("DB ERROR: " + e.Message);
				}
			
			} else {
				
				// Update
				var row = findQuery.First();
				row.value = kv.Value;
				
				try {
					_connection.Update(row);
				} catch(SQLiteException e) {
					Debug.Log("DB ERROR: " + e.Message);
				}
				
			}
		}
		updatedInts.Clear ();
	}

	//----- Public Methods

	public int GetInt(string name) {
		return GetIntOption (name);
	}

	public void SetInt(string name, int value) {
		SetIntOption (name, value);
	}

	public void SetString(string name, string value) {
		SetStringOption (name, value);
	}

	public string GetString(string name) {
		return GetStringOption (name);
	}

	public void DeleteAll() {
		DropAll ();	
		CreateDB ();

		intOptions.Clear ();
		stringOptions.Clear ();
		updatedInts.Clear ();
		updatedStrings.Clear ();

	}
}
