/*
 * Holds the data for spawning one battle unit: its wave, camp, kind, ids, attribute and skill
 * tables, scale and placement vectors.
 */
using UnityEngine;
using LuaInterface;
using System.Collections;
using battleBaseDefine;
using backendOpeate;
using EndlessAbyssDB;
using sluaAdapter;
using NRUtilsEx;
using UnityEngine.EventSystems;
using GUIEngine.Window;
using SLua;
using battleClient.playerControl;
using gameCoreSc.logicSys.battleGuideSystem;

[CustomLuaClass]
public class PlayerSpawnInfo
{
	/// <summary>
	/// Static factory that returns a fresh instance with scale 1 and every vector at zero.
	/// </summary>
	public static PlayerSpawnInfo New()
	{
		return new PlayerSpawnInfo();
	}

	public int wave;
	public int camp;
	public int heroType;
	public int idEntity;
	public int idModel;

	public Hashtable hashAttr;
	public Hashtable hashSkills;

	public float scale = 1.0f;
	public Vector3 v3Pos = Vector3.zero;
	public Vector3 v3Pos2 = Vector3.zero;
	public Vector3 v3Dir = Vector3.zero;
}
