/*
 * Holds a battle entity's ID and HP data in component objects that each keep a back-reference to
 * the entity, plus speed, camp, model, position and state properties. State changes go through
 * changeState, which reacts only when the state actually differs and, for Idle, starts the looping
 * idle animation on the model.
 */
using UnityEngine;
using System.Collections;
using battleServer.skill;
using player;

public class BaseComponent
{
	public Entity _entity;

	public BaseComponent() { }
}

public class IDComponent : BaseComponent
{
	public int _baseID;
	public int _baseType;

	public IDComponent(Entity entity)
	{
		_entity = entity;
	}
}

public class HpComponent : BaseComponent
{
	public float _hp;
	public float _maxHp;

	public HpComponent(Entity entity)
	{
		_entity = entity;
	}
}

public class Entity
{
	public IDComponent _idComponent;
	public HpComponent _hpComponent;

	public Entity()
	{
		_idComponent = new IDComponent(this);
		_hpComponent = new HpComponent(this);
	}
	public float Speed { get; set; }
	public EntityCamp Camp { get; set; }
	public Model PlayerModel { get; set; }
	public Vector3 Position { get; set; }

	public EntityState State { get; set; }

	public void Update(float dt)
    {
    }

	public void InsertSkill(Hashtable skillDatas)   //传入 网络技能列表
	{

	}

	public void changeState(EntityState _state)
    {
		// Repeating the current state returns early, so the idle animation is not restarted on
		// every call.
		if (State == _state)
        {
			return;
        }
		State = _state;
		switch(State)
        {
			case EntityState.Idle:
				{
					EntityIdle();
				}
				break;
			case EntityState.Attack:
				break;
			case EntityState.Die:
				break;
        }
    }

	private void EntityIdle()
    {
		if (null == PlayerModel)
		{
			return;
		}
    
        PlayerModel.playAnimation(101, WrapMode.Loop, 1f, 0.3f);
    }
}
