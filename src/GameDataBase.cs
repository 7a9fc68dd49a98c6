/*
 * Keeps one lazily created DbAccess connection to a database file under Unity's persistent data
 * path, and supplies paths for that file, a map zip and a map folder. GetInstance opens it on
 * first use; DeleteInstance closes it and clears the holder, so the next GetInstance reopens.
 */
using UnityEngine;
using System.IO;

public class GameDataBase{
	public GameDataBase() {
	}
	static GameDataBase gdbIst = null;

    public static GameDataBase GetInstance() {
		if (gdbIst == null) {
			gdbIst = new GameDataBase ();
			gdbIst.Init ();
		}
		return gdbIst;
    }

	public static void DeleteInstance() {
		if (gdbIst != null) {
			gdbIst.db.CloseSqlConnection ();
		}
		gdbIst = null;
	}	

	public static string DBFile() {
		string path = Application.persistentDataPath + "/KF.db";
		Debug.Log (path);
		return path;
	}

	public static string MapZipFile() {
		string path = Application.persistentDataPath + "/Map.zip";
		Debug.Log (path + "mapPath");
		return path;		
	}

	public static string MapPath() {
		return Application.persistentDataPath + "/MapDic/";
	}

	DbAccess db;
	public DbAccess DB {
		get {
			return db;
		}
	}

	void Init() {
		string path = GameDataBase.DBFile ();
		// A missing file is only logged, and the connection is still created.
		if (!File.Exists (path)) {
			Debug.LogError ("db error");
		}

		db = new DbAccess ("URI=file:" + path);

		Debug.Log ("db file init");
	}

	/// <summary>
	/// Runs when the garbage collector reclaims this instance.
	/// </summary>
	~GameDataBase() {
		Debug.Log ("~GameDataBase");
		db.CloseSqlConnection ();
	}
}
