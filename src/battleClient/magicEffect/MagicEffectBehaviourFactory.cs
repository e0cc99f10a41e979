/*
 * Maps magic effect type ids to the behaviour classes that implement them.
 * MagicEffectBehFactoryMgr keeps two registries, one of factory instances and one of plain Type
 * entries. getFactoryType reads the Type registry first. On a miss, it looks up the effect's
 * configuration, picks a behaviour class from the state code, caches it and returns it, or returns
 * null when no case applies. The generic factory builds behaviours through the parameterless
 * constructor that its constraint requires.
 */
using System;
using System.Collections.Generic;
using battleServer.skill;

namespace battleClient.magicEffect
{
    public interface IMagicEffectFactory
    {
        MagicEffectBaseBehaviour createMagicEffectBehObject();
    }

    /// <summary>
	/// @brief : 	特效[状态]对象工厂.任意特效[状态]对象，均有一个工厂将其生成.
	/// </summary>
    public class MagicEffectBehaviourFactory<T> : IMagicEffectFactory where T : MagicEffectBaseBehaviour, new()
    {
        public MagicEffectBaseBehaviour createMagicEffectBehObject()
        {
            return new T();
        }
    }

    /// <summary>
	/// @brief : 	特效[状态]对象工厂管理
	/// </summary>
    public class MagicEffectBehFactoryMgr
    {
        public void addFactory(int idMagicType, IMagicEffectFactory factory)
        {
            if (factory == null)
            {
                return;
            }
            // The first registration wins, so a later factory for the same id is ignored rather
            // than replacing the earlier one.
            if (_dictFactories.ContainsKey(idMagicType))
            {
                return;
            }
            _dictFactories[idMagicType] = factory;
        }

        public void addFactoryType(int idMagicType, Type factoryType)
        {
            if (factoryType == null)
            {
                return;
            }
            // The same first-wins rule applies here, and the entries cached by getFactoryType are
            // written through this method too.
            if (_dictType.ContainsKey(idMagicType))
            {
                return;
            }
            _dictType[idMagicType] = factoryType;
        }

        public Type getFactoryType(int idMagicType)
        {
            if (_dictType.ContainsKey(idMagicType) == true)
            {
                return _dictType[idMagicType];
            }
            // On a cache miss, the configuration row for this type id decides the class, through
            // its state code.
            battleServer.database.MagicEffectDataItem magicEffectDataByTypeID = Utils.Singleton<Battle3DManager>.getInstance().MagicEffectDataMgr.getMagicEffectDataByTypeID(idMagicType);
            switch ((battleServer.database.ESkillStateCode)magicEffectDataByTypeID.idStateType)
            {
                case battleServer.database.ESkillStateCode.eDizzy:
                    addFactoryType(idMagicType, typeof(MagicEffect_Dizzily));
                    break;
                case battleServer.database.ESkillStateCode.eMove:
                    {
                        // Move effects that select the caster themselves get no class. They are
                        // not cached, so each call repeats the configuration lookup and returns
                        // null.
                        if (magicEffectDataByTypeID.eTargetType != battleServer.database.ETargetSelectType.eSelf)
                            addFactoryType(idMagicType, typeof(MagicEffect_Move));
                    }
                    break;
                case battleServer.database.ESkillStateCode.eShapeShift:
                    addFactoryType(idMagicType, typeof(MagicEffect_ChangeShape));
                    break;
                // Damage immunity and scale states both map to the scale behaviour.
                case battleServer.database.ESkillStateCode.eDamageImmunity:  //无敌
                case battleServer.database.ESkillStateCode.eScale:  // 放大
                    // 缩放				
                    addFactoryType(idMagicType, typeof(MagicEffect_Scale));
                    break;
                // Unlisted state codes are not cached either, so each later call repeats the
                // lookup and returns null.
                default:
                    break;
            }
            // The registry is checked again because a matching case above has just filled it.
            if (_dictType.ContainsKey(idMagicType))
            {
                return _dictType[idMagicType];
            }
            return null;
        }
        private Dictionary<int, IMagicEffectFactory> _dictFactories = new Dictionary<int, IMagicEffectFactory>();
        private Dictionary<int, Type> _dictType = new Dictionary<int, Type>();
    }
}
