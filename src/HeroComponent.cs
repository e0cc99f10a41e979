using DragonBones;
using UnityEngine;

/// <summary>
/// One 2D hero (tower) of Battle2DManager: its objects, fire points, attack settings and state.
/// </summary>
public class HeroComponent
{
    public int heroId;
    public int heroType;
    public int modelId;
    public GameObject heroObj;
    public UnityArmatureComponent model;

    public int towerId;
    public GameObject towerObj;
    // FirePos is the muzzle; pos1..pos5 are the fire points 0..4 a hero with pos5 picks by angle,
    // and pos1/pos2 the side muzzles of a three-shot volley.
    public GameObject FirePos;
    public GameObject pos1;
    public GameObject pos2;
    public GameObject pos3;
    public GameObject pos4;
    public GameObject pos5;
    public Vector3 centerPos;

    public int bulletType;
    public float range;
    public float attackSpeed;
    public float passTime;
    public bool autoAttack;
    public bool canAttack;
    public bool bUseSkill;
    public bool bInAttackAction;

    public GameObject GetFirePosByIndex(int index)
    {
        GameObject[] firePoints = { pos1, pos2, pos3, pos4, pos5 };
        return firePoints[index];
    }

    public void Destroy()
    {
        GameObject.Destroy(heroObj);
    }
}
