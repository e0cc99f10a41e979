/*
 * Runs a 2D battle scene and is marked for SLua binding. It builds hero, monster and bullet
 * subsystems in Awake, gives each one a reference back to this manager, and forwards most public
 * calls to them. Shared state lives in public dictionaries keyed by id, which hold heroes,
 * monsters, preloaded models and bullets. It also keeps the monster paths, which InitMapInfo
 * resets and AddMonsterPath fills. While the battle is not paused, Update advances heroes, then
 * monsters, then bullets. AttackMonster turns a tower toward its target and picks a fire point by
 * angle before it fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SLua;

[CustomLuaClass]
public class Battle2DManager : MonoBehaviour
{
	public delegate void HeroCreateCallBack(int heroId, GameObject heroObj);

	public delegate void MonsterDisappearCallBack(int monsterId, GameObject monsterObj, int type);

	public delegate void MonsterCreateCallBack(int monsterId, GameObject monsterObj);

	public delegate void OnBulletMoveComplete(int heroId, int monsterId, GameObject bullet);

	public delegate void OnFireCallBack(int heroId, int monsterId, int forward);

	public delegate void OnFireCompleteCallBack(int heroId);

	/// <summary>
	/// A path point in scene units. Its forward points toward the next point, and stays
	/// Vector3.down when nothing sets it, as with a path's last point.
	/// </summary>
	public class MapPoint
	{
		public float x;

		public float y;

		public Vector3 forward = Vector3.down;

		public MapPoint(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public void SetForward(Vector3 forward)
		{
			this.forward = forward;
		}
	}

	public class MapPath
	{
		public List<MapPoint> _pointList = new List<MapPoint>();

		public int LoopIndex = -1;

		/// <summary>
		/// x and y are grid cells counted from 1. Entries past the end of the shorter array are
		/// dropped.
		/// </summary>
		public MapPath(int[] x, int[] y, int sizeX, int sizeY, int loopIndex)
		{
			int prevX = 0;
			int prevY = 0;
			LoopIndex = loopIndex;
			for (int i = 0; i < x.Length; i++)
			{
				if (i >= y.Length)
				{
					continue;
				}
				// Maps a 1-based cell to its centre on a grid spanning -320..320 by -568..568.
				// With sizeX 10, cell 1 gives 32*1-320 = -288 and cell 10 gives 32*19-320 = 288.
				_pointList.Add(new MapPoint(320f / sizeX * (x[i] * 2 - 1) - 320f, 568f / sizeY * (y[i] * 2 - 1) - 568f));
				// Each point after the first sets the forward of the point before it. Index i-1 is
				// always present, because skipped entries come only after the last added point.
				if (i != 0)
				{
					// A change in x takes precedence over y. Equal x with y not increasing gives
					// down, and so does a repeated point.
					if (x[i] != prevX)
					{
						if (x[i] - prevX > 0)
						{
							_pointList[i - 1].SetForward(Vector3.right);
						}
						else
						{
							_pointList[i - 1].SetForward(Vector3.left);
						}
					}
					else if (y[i] - prevY > 0)
					{
						_pointList[i - 1].SetForward(Vector3.up);
					}
					else
					{
						_pointList[i - 1].SetForward(Vector3.down);
					}
				}
				prevX = x[i];
				prevY = y[i];
			}
		}
	}

	/// <summary>
	/// Lookups keyed by id: heroes, monsters and preloaded prefabs map one id to one object, and
	/// bullets map a key to a list.
	/// </summary>
	public Dictionary<int, GameObject> _dicModelPreload = new Dictionary<int, GameObject>();

	public Dictionary<int, HeroComponent> _dicHeroObject = new Dictionary<int, HeroComponent>();

	public Dictionary<int, MonsterComponent> _dicMonsterObject = new Dictionary<int, MonsterComponent>();

	public Dictionary<int, GameObject> _dicBulletPreload = new Dictionary<int, GameObject>();

	public Dictionary<int, List<BulletComponent>> _dicBulletObject = new Dictionary<int, List<BulletComponent>>();

	public List<MapPath> _pathList = new List<MapPath>();

	public MonsterCreateCallBack onMonsterCreateCallBack;

	public MonsterDisappearCallBack onMonsterMoveOverCallBack;

	public HeroCreateCallBack onHeroCreateCallBack;

	public OnBulletMoveComplete onBulletMoveComplete;

	public OnFireCallBack onFireCallBack;

	public OnFireCompleteCallBack onFireCompleteCallBack;

	public GameObject targetIcon;

	public Transform bulletRoot;

	public int targetMonsterId;

	public bool _bQuitBattle;

	public int MapX;

	public int MapY;

	public int talkMonsterId;

	public GameObject bulletTarGo;

	public GameObject talkObj;

	/// <summary>
	/// Starts true, so Update does nothing until something sets it false.
	/// </summary>
	public bool _bPause = true;

	private float deltaTime;

	public bool bRebound = true;

	private Vector3 forward = new Vector3(0f, 0f, 0f);

	private MonsterSystem monsterSystem;

	private BulletSystem bulletSystem;

	private HeroSystem heroSystem;

	/// <summary>
	/// Needs a child named monsterRoot that carries a Canvas. Without that child, Find returns null
	/// and the GetComponent call throws. Every forwarding method below relies on the systems
	/// created here.
	/// </summary>
	private void Awake()
	{
		targetMonsterId = 0;
		monsterSystem = new MonsterSystem(this);
		bulletSystem = new BulletSystem(this);
		heroSystem = new HeroSystem(this);
		Canvas rootCanvas = transform.Find("monsterRoot").GetComponent<Canvas>();
		monsterSystem.SetRootCanvas(rootCanvas);
	}

	/// <summary>
	/// Same as ClearData, except that heroes are reinitialised instead of cleared.
	/// </summary>
	public void InitData()
	{
		monsterSystem.ClearMonster();
		bulletSystem.ClearActiveBullet();
		heroSystem.InitHero();
		MonsterComponent.ClearMat();
	}

	public void ClearData()
	{
		monsterSystem.ClearMonster();
		bulletSystem.ClearActiveBullet();
		heroSystem.ClearHero();
		MonsterComponent.ClearMat();
	}

	public void ClearActiveBullet()
	{
		bulletSystem.ClearActiveBullet();
	}

	public void ClearActiveBulletByHero(int id)
	{
		bulletSystem.ClearActiveBulletByHero(id);
	}

	public void RemoveHeroBullet(int heroId)
	{
		bulletSystem.RemoveHeroBullet(heroId);
	}

	public void SetHeroAutoAttack(int uId, bool bAuto)
	{
		heroSystem.SetHeroAutoAttackSwitch(uId, bAuto);
	}

	/// <summary>
	/// Passes the folder prefix, the id and the .prefab extension in that order; id 12 gives the
	/// pieces Effects/2D_Effects/Bullet/, 12 and .prefab.
	/// </summary>
	public string GetBulletPath(string id)
	{
		return BetterString.Builder(new string[] { "Effects/2D_Effects/Bullet/", id, ".prefab" });
	}

	/// <summary>
	/// The id is used twice, once as the folder and once as the file name; id 7 gives the pieces
	/// Models2D/, 7, /, 7 and .prefab.
	/// </summary>
	public string GetModelPath(string id)
	{
		return BetterString.Builder(new string[] { "Models2D/", id, "/", id, ".prefab" });
	}

	public void CreateHero(int heroId, Transform parent, int uId, int modelId)
	{
		heroSystem.CreateHero(heroId, parent, uId, modelId);
	}

	public void DeleteHero(int uId)
	{
		heroSystem.DeleteHero(uId);
	}

	public void CreateMonster(int modelId, int monsterId, Transform parent, int uId, int pathId, float delayTime, Hashtable detailHash)
	{
		monsterSystem.CreateMonster(modelId, monsterId, parent, uId, pathId, delayTime, detailHash);
	}

	public void CreateBullet(int heroId, int bulletType, int bulletId, float param1, Transform parent, int count, float speed = 30f, bool bSkillBullet = false)
	{
		bulletSystem.CreateBullet(heroId, bulletType, bulletId, param1, parent, count, speed, bSkillBullet);
	}

	/// <summary>
	/// Returns the bullet system's result. status defaults to 4, while AttackMonster passes 1.
	/// </summary>
	public bool FireBullet(int heroId, int bulletType, GameObject fromObj, GameObject toObj, int targetId, float args = 0f, int status = 4, bool bSkillBullet = false, int randomX = 0, int randomY = 0, float distance = 0f)
	{
		return bulletSystem.FireBullet(heroId, bulletType, fromObj, toObj, targetId, args, status, bSkillBullet, randomX, randomY, distance);
	}

	public bool CheckCanFireBullet(int heroId, int bulletType)
	{
		return bulletSystem.CheckCanFireBullet(heroId, bulletType);
	}

	public void AttackMonsterBySkill(int heroId, int monsterId, GameObject effect)
	{
	}

	/// <summary>
	/// Does nothing unless both the hero id and the monster id are registered.
	/// </summary>
	public void AttackMonster(int heroId, int monsterId, bool bSkillBullet = false, int randomX = 0, int randomY = 0)
	{
		if (_dicHeroObject.ContainsKey(heroId) && _dicMonsterObject.ContainsKey(monsterId))
		{
			HeroComponent heroComponent = _dicHeroObject[heroId];
			int flipSide = 0;
			// With pos5 present, the tower faces the monster by flipping scale x. Towers 102 and
			// 201 also get a per-side local position. flipSide 5 marks the flipped side.
			if (heroComponent.pos5 != null)
			{
				if (heroComponent.FirePos.transform.position.x > _dicMonsterObject[monsterId].monsterObj.transform.position.x)
				{
					heroComponent.towerObj.transform.localScale = new Vector3(-1f, 1f, 1f);
					if (heroComponent.towerId == 102)
					{
						heroComponent.towerObj.transform.localPosition = new Vector3(14f, 36f, 0f);
					}
					else if (heroComponent.towerId == 201)
					{
						heroComponent.towerObj.transform.localPosition = new Vector3(10.8f, 16.9f, 0f);
					}
					flipSide = 5;
				}
				else
				{
					heroComponent.towerObj.transform.localScale = new Vector3(1f, 1f, 1f);
					if (heroComponent.towerId == 102)
					{
						heroComponent.towerObj.transform.localPosition = new Vector3(8f, 36f, 0f);
					}
					else if (heroComponent.towerId == 201)
					{
						heroComponent.towerObj.transform.localPosition = new Vector3(3.6f, 16.9f, 0f);
					}
					flipSide = 0;
				}
				// Fire point 0 is the reference direction. The angle between it and the line to
				// the monster, both measured from FirePos, falls in 0..180.
				GameObject firePosByIndex = heroComponent.GetFirePosByIndex(0);
				float angle = Vector3.Angle(firePosByIndex.transform.position - heroComponent.FirePos.transform.position, _dicMonsterObject[monsterId].monsterObj.transform.position - heroComponent.FirePos.transform.position);
				int index = 0;
				float args = 0f;
				// Sorts the angle into five fire points: up to 35 gives 0, up to 85 gives 1, up to
				// 135 gives 2, up to 170 gives 3, and anything larger gives 4. An angle of 60
				// picks index 1.
				if (angle <= 35f)
				{
					index = 0;
				}
				else if (angle <= 85f)
				{
					index = 1;
				}
				else if (angle <= 135f)
				{
					index = 2;
				}
				else if (angle <= 170f)
				{
					index = 3;
				}
				else
				{
					index = 4;
				}
				// Mirrors the angle across 90 for the flipped side. An angle of 60 gives 30 when
				// unflipped and 150 when flipSide is 5.
				if (flipSide == 0)
				{
					args = 90f - angle;
				}
				else
				{
					args = 90f + angle;
				}
				firePosByIndex = heroComponent.GetFirePosByIndex(index);
				FireBullet(heroComponent.heroId, heroComponent.bulletType, firePosByIndex, _dicMonsterObject[monsterId].monsterObj, monsterId, args, 1, bSkillBullet, randomX, randomY);
			}
			else
			{
				// Without pos5, the bullet leaves FirePos with args 0 and the tower is not
				// flipped.
				FireBullet(heroComponent.heroId, heroComponent.bulletType, heroComponent.FirePos, _dicMonsterObject[monsterId].monsterObj, monsterId, 0f, 1, bSkillBullet, randomX, randomY);
			}
		}
	}

	public void PlayMonsterDie(int monsterId)
	{
		monsterSystem.PlayMonsterDie(monsterId);
	}

	public void PlayMonsterRelife(int monsterId)
	{
		monsterSystem.PlayMonsterRelife(monsterId);
	}

	/// <summary>
	/// Chooses the model by facing: left or right plays on model_c, down plays on model_z, and up
	/// plays nothing. A missing model also skips the call.
	/// </summary>
	public void PlayMonsterAnimation(int monsterId, string animationName, int playTimes = -1)
	{
		if (_dicMonsterObject.ContainsKey(monsterId))
		{
			if (_dicMonsterObject[monsterId].forward == Vector3.left || _dicMonsterObject[monsterId].forward == Vector3.right)
			{
				if (_dicMonsterObject[monsterId].model_c != null)
				{
					monsterSystem.PlayMosterAnimation(_dicMonsterObject[monsterId], animationName, _dicMonsterObject[monsterId].model_c, _dicMonsterObject[monsterId].type, playTimes);
				}
			}
			else if (_dicMonsterObject[monsterId].forward == Vector3.down && _dicMonsterObject[monsterId].model_z != null)
			{
				monsterSystem.PlayMosterAnimation(_dicMonsterObject[monsterId], animationName, _dicMonsterObject[monsterId].model_z, _dicMonsterObject[monsterId].type, playTimes);
			}
		}
	}

	public void DestroyMonster(int monsterId)
	{
		monsterSystem.DestroyMoster(monsterId);
	}

	/// <summary>
	/// Must run before AddMonsterPath, because each path reads MapX and MapY when it is built. It
	/// also discards any paths added earlier.
	/// </summary>
	public void InitMapInfo(int sizeX, int sizeY)
	{
		_pathList.Clear();
		MapX = sizeX;
		MapY = sizeY;
	}

	public void AddMonsterPath(int[] arrayX, int[] arrayY, int loopIndex = -1)
	{
		// Paths are appended, so a path's index in _pathList follows the order of these calls.
		_pathList.Add(new MapPath(arrayX, arrayY, MapX, MapY, loopIndex));
	}

	public bool IsMonsterExist(int monsterId)
	{
		return _dicMonsterObject.ContainsKey(monsterId);
	}

	/// <summary>
	/// Returns a count rather than a flag: the number of monsters of this type whose status is not
	/// Died. The for loop caps the MoveNext calls at the dictionary's size.
	/// </summary>
	public int IsMonsterTypeAlive(int monsterType)
	{
		int count = 0;
		Dictionary<int, MonsterComponent>.Enumerator enumerator = _dicMonsterObject.GetEnumerator();
		for (int i = 0; i < _dicMonsterObject.Count; i++)
		{
			if (enumerator.MoveNext())
			{
				MonsterComponent value = enumerator.Current.Value;
				if (value.MonsterType == monsterType && value.status != MonsterStatus.MonsterStatus_Died)
				{
					count++;
				}
			}
		}
		return count;
	}

	public void SetBulletToFly(int heroId)
	{
		bulletSystem.SetActiveBulletToFly(heroId);
	}

	public void SetMonsterPositionByIndex(int monsterId, int index)
	{
		monsterSystem.SetMonsterPositionByIndex(monsterId, index);
	}

	/// <summary>
	/// Sets Unity's global time scale, which also scales the Time.deltaTime passed to the systems
	/// in Update.
	/// </summary>
	public void SetTimeScale(float value)
	{
		Time.timeScale = value;
	}

	private void Update()
	{
		if (!_bPause)
		{
			// Heroes, monsters and bullets all advance with this same deltaTime, in that order.
			deltaTime = Time.deltaTime;
			heroSystem.Update(deltaTime);
			monsterSystem.Update(deltaTime);
			bulletSystem.Update(deltaTime);
		}
	}

	/// <summary>
	/// Writes the press flag straight into the hero system.
	/// </summary>
	public void SetIsPress(bool bPress)
	{
		heroSystem._bPressed = bPress;
	}
}
