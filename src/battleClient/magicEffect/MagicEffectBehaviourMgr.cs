/*
 * Keeps one live behaviour object for each magic effect instance and drives it from battle events.
 * initialize must run first: it creates the type registry and subscribes the add and delete
 * handlers to ADD_MAGIC_EFFECT and DEL_MAGIC_EFFECT. An add event for a known UUID reruns that
 * behaviour's add handler. An add event for an unknown UUID resolves a class from the effect type,
 * instantiates it by reflection, initialises its data, stores it and calls its add handler. A
 * delete event calls the delete handler and forgets the UUID, and updateData ticks every stored
 * behaviour on each call.
 */
using System;
using System.Collections.Generic;
using battleServer.skill;
using battleBaseDefine;
using battleClient.magicEffect;
using UnityEngine;
using Utils;

namespace battleClient.magicEffect
{
    public class MagicEffectBehaviourMgr
    {
        #region 管理器初始化、事件注册
        private MagicEffectBehFactoryMgr _factoryMgr;
        /// <summary>
        /// Keyed by effect instance UUID. _listQuickTraversalAux holds the same UUIDs in insertion
        /// order, so that updateData can walk them by index.
        /// </summary>
        private readonly Dictionary<int, MagicEffectBaseBehaviour> _dictMagicEffect = new Dictionary<int, MagicEffectBaseBehaviour>();
        public void initialize()
        {
            _factoryMgr = new MagicEffectBehFactoryMgr();

            registerMagicEffectEvent();
            addMagicEffectBeheviour();
        }
        public void onAddDynamicMagicEffectEventHandle(BattleEventArgs args)
        {
            SkillDynamicMagicEffectObject magicDyn = args.magicDyn;
            int UUID = magicDyn.UUID;
            // A repeated add for a live UUID reuses its behaviour instead of creating a second
            // one.
            if (_dictMagicEffect.ContainsKey(UUID))
            {
                _dictMagicEffect[UUID].onAddMagicEffect(magicDyn);
                return;
            }
            int idMagicEffectType = magicDyn.idMagicEffectType;
            Type type = _factoryMgr.getFactoryType(idMagicEffectType);
            // A null type means the effect has no client behaviour, so the event is dropped and
            // nothing is stored.
            if (type != null)
            {
                MagicEffectBaseBehaviour effect = Activator.CreateInstance(type) as MagicEffectBaseBehaviour;
                if (effect != null)
                {
                    // Data is initialised from the type id as a string before the behaviour is
                    // stored and receives its first add call.
                    Singleton<Battle3DManager>.getInstance().SkillBehaviourMgr2.InitMagicData(effect, idMagicEffectType.ToString());

                    _dictMagicEffect[UUID] = effect;
                    _listQuickTraversalAux.Add(UUID);

                    effect.onAddMagicEffect(magicDyn);
                }
            }

        }

        public void onDelDynamicMagicEffectEventHandle(BattleEventArgs args)
        {
            SkillDynamicMagicEffectObject magicDyn = args.magicDyn;
            int UUID = magicDyn.UUID;
            if (_dictMagicEffect.ContainsKey(UUID))
            {
                _dictMagicEffect[UUID].onDelMagicEffect(magicDyn);
                _dictMagicEffect.Remove(UUID);
                // The dictionary and the list must change together, or updateData would index a
                // UUID that is no longer in the dictionary.
                _listQuickTraversalAux.Remove(UUID);
            }
        }

        private void registerMagicEffectEvent()
        {
            BattleEventsManager.RegisterEvent(BattleEventID.ADD_MAGIC_EFFECT, onAddDynamicMagicEffectEventHandle);
            BattleEventsManager.RegisterEvent(BattleEventID.DEL_MAGIC_EFFECT, onDelDynamicMagicEffectEventHandle);
        }
        public void registerMagicEffectBehaviourInterface(int idMagicEffectType, Type IMEFactory)
        {
            // Before initialize runs, the registry does not exist and the registration is silently
            // dropped.
            if (_factoryMgr != null)
                _factoryMgr.addFactoryType(idMagicEffectType, IMEFactory);
        }
        private void addMagicEffectBeheviour()
        {
            var effFactoryMgr = Utils.Singleton<Battle3DManager>.getInstance().SkillBehaviourMgr2;
        }
        #endregion
        public void updateData()
        {
            for (int i = 0; i < _listQuickTraversalAux.Count; i++)
            {
                _dictMagicEffect[_listQuickTraversalAux[i]].onUpdateMagicEffect();
            }
        }

        private List<int> _listQuickTraversalAux = new List<int>();

        /// <summary>
        /// Drops all behaviours without calling their delete handlers, and keeps the event
        /// subscriptions and the type registry.
        /// </summary>
        public void clear()
        {
            _dictMagicEffect.Clear();
            _listQuickTraversalAux.Clear();
        }
    }

}
