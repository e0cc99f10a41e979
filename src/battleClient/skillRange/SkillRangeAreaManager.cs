/*
 * Draws and removes skill range indicators under battle characters. It instantiates a
 * range-drawing prefab and sets up its DrawRange component from the skill's area rule. The event
 * handler registered by initialize shows or hides an indicator from event arguments and chooses
 * whether it hangs under the caster or under a selected target. showSkillRangeArea is a direct
 * call that always uses the caster. Indicators are found by a fixed child name under the caster,
 * and target-parented ones without a lifetime are also kept in a per-caster dictionary so
 * hideSkillRangeArea can reach them.
 */
using System.Collections.Generic;
using UnityEngine;
using battlebase;
using battleBaseDefine;
using Utils;
using battleServer.database;
using battleServer.skill;

namespace battleClient.skillRange
{
    ////绘制技能攻击范围
    public class SkillRangeAreaManager
    {
        /// <summary>
        /// Name given to every indicator object. Find under the caster uses it both to avoid
        /// drawing twice and to locate the indicator to hide.
        /// </summary>
        readonly string SKILL_RANGE_AREAM_TF_NAME = "skillRangeAreaDraw";//绘制技能范围Texture的相关脚本，在DrawRange.cs     Panel中的glRange/camera中
        /// <summary>
        /// Maps a caster id to an indicator parented under a target with no lifetime. Holds at most
        /// one entry per caster, removed in hideSkillRangeArea.
        /// </summary>
        private Dictionary<int, GameObject> m_targetRangeObjs = new Dictionary<int, GameObject>();
        ////界面上显示范围线是依据Scene窗口中的CfmUiRoot/RoundTable/CfmSlots的子物体： UIBattleObject的ScriptAboutLogic/HeroSkill.cs

        public void initialize()
        {
            // Without this registration the event-driven show and hide path never runs.
            BattleEventsManager.RegisterEvent(BattleEventID.SHOW_SKILL_RANG_AREA,
                            new EventManager.DelegateType.BattleEventCallback(onShowSkillRangeAreaEventHandle));
        }

        public void clear()
        {
        }

        ///显示技能绘制范围,参数1：技能id  参数2：英雄id 参数3：选中目标id
        void onShowSkillRangeAreaEventHandle(BattleEventArgs args)
        {
            // Argument layout: iData1 skill, iData2 caster, iData3 selected target or 0, bData1
            // show or hide, fData1 lifetime passed to AutoDestroy, color1 tint.
            int idSkill = args.iData1;
            int idPlayer = args.iData2;
            int idSelected = args.iData3;
            bool bShow = args.bData1;
            float duration = args.fData1;
            Color color = args.color1;

            Transform skillObj= Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getPlayerTrfm(idPlayer);
            // When the caster has no transform the event is dropped, including a hide request.
            if (skillObj != null)
            {
                if (!bShow)
                {
                    hideSkillRangeArea(idPlayer);
                    return;
                }

                GameObject existingTargetObj;
                // A live tracked target indicator blocks a second one. A destroyed one compares
                // equal to null in Unity and no longer blocks.
                if (m_targetRangeObjs.TryGetValue(idPlayer, out existingTargetObj) && existingTargetObj != null)
                {
                    return;
                }
                // A named child already under the caster means an indicator is shown, so nothing
                // changes.
                if (skillObj.Find(SKILL_RANGE_AREAM_TF_NAME) == null)
                {
                    SkillDynamicObject dynSkillObj = Singleton<Battle3DManager>.getInstance().SkillDynDataMgr.getSkillDynObj(idSkill);
                    if (dynSkillObj != null)
                    {
                        ESKillTargetScopeType targetScopeType = dynSkillObj.CfgData.eTargetScopeType;
                        SkillAreaRule areaRule =  dynSkillObj.CfgData.objRange;
                        //// 根据配置的技能配置 选择其中的规则 实例化攻击范围
                        if (targetScopeType == ESKillTargetScopeType.eNone)
                        {
                            return;
                        }

                        Transform parentObj = skillObj.transform;
                        // 多目标播放范围
                        if (idSelected != 0)
                        {
                            // With a selected target, only multi-target skills with a positive
                            // Distance are drawn. They go under the target when its transform
                            // exists, and under the caster otherwise. Every other scope returns
                            // without drawing.
                            if (targetScopeType == ESKillTargetScopeType.eMulti && areaRule.Distance > 0)
                            {
                                Transform targetTfr = Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getPlayerTrfm(idSelected);
                                if (targetTfr != null)
                                {
                                    parentObj = targetTfr;
                                }
                            }
                            else
                            {
                                return;
                            }
                        }else
                        {
                            // Without a selection the opposite holds: multi-target skills with a
                            // positive Distance are skipped, and the rest are drawn under the
                            // caster.
                            if (targetScopeType == ESKillTargetScopeType.eMulti && areaRule.Distance > 0)
                            {
                                return;
                            }
                        }

                       // The prefab is loaded from Resources on each draw. drawRange below is used
                       // without a null check, so the prefab must carry a DrawRange component.
                       GameObject drawObj = Object.Instantiate(Resources.Load("SkillRangeAreaDraw/SkillRangeAreaDraw") as GameObject) as GameObject;
                        drawObj.name = SKILL_RANGE_AREAM_TF_NAME;
                        drawObj.transform.parent = parentObj;
                        // One drawn at a target without a lifetime is kept here, since hide and the
                        // check above cannot find it under the caster.
                        if (parentObj != skillObj && duration <= 0f)
                        {
                            m_targetRangeObjs[idPlayer] = drawObj;
                        }
                        // Zero local position and rotation after parenting place the indicator at
                        // the parent's origin, aligned with the parent's axes.
                        drawObj.transform.localPosition = new Vector3(0, 0, 0);
                        drawObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                        DrawRange drawRange = drawObj.GetComponent<DrawRange>();
                        drawRange._color = color;

                        // 设置自动销毁时间
                        if (idSelected != 0 && duration > 0f)
                        {
                            // A lifetime is added only with a selected target, which here means a
                            // multi-target skill. Indicators drawn without a selection get none
                            // and stay until hidden.
                            AutoDestroy autoDestroy = drawObj.AddComponent<AutoDestroy>();
                            autoDestroy.Duration = duration;
                        }

                        // 范围绘制判断是否为单体或者多个目标
                        drawRange._bSingle = true;
                        // Only eMulti clears _bSingle; eSingle and any other remaining scope draw
                        // as single.
                        if (targetScopeType == ESKillTargetScopeType.eMulti)
                        {
                            drawRange._bSingle = false;
                        }

                        //范围绘制区分出矩形与扇形
                        if (areaRule._eType == SkillAreaRule.EAreaType.eSector)
                        {
                            float fRadius = areaRule.Radius;
                            float fSectorAngle = areaRule.SectorAngle;
                            // The sector angle is truncated to an integer, so 90.7 becomes 90, and
                            // the radius becomes the draw distance.
                            drawRange._angle = (int)fSectorAngle;
                            drawRange._distance = fRadius;
                            drawRange._areaType = DrawRange.EAreaType.eAreaType_Sector;
                        }
                        else
                        {
                            float rectLength = areaRule.Length;
                            float rectWidth = areaRule.Width;
                            // A zero-width rectangle is drawn as a sector with angle 500 and the
                            // rectangle's length as distance.
                            if (rectWidth == 0)
                            {
                                drawRange._angle = 500;       // 360 >
                                drawRange._distance = rectLength;
                                drawRange._areaType = DrawRange.EAreaType.eAreaType_Sector;
                            }
                            else
                            {
                                // Width goes in x and length in y of the size vector.
                                drawRange._rectangleArea = new Vector2(rectWidth, rectLength);
                                drawRange._areaType = DrawRange.EAreaType.eAreaType_Rectangle;
                            }
                        }
                    }
                }
            }
        }

        ///显示某一项技能的范围绘制
        public void showSkillRangeArea(int idPlayer, int idSkill, Color color,string strTexturePath="")
        {
            // Direct entry that always draws under the caster, with an optional texture path and
            // no lifetime or target tracking. It does nothing when the player manager is null, the
            // caster has no transform, or a named indicator already exists.
            if (Singleton<Battle3DManager>.getInstance().BattlePlayerMgr != null)
            {
                Transform skillObj = Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getPlayerTrfm(idPlayer);
                if (skillObj != null)
                {
                    if (skillObj.Find(SKILL_RANGE_AREAM_TF_NAME) == null)
                    {

                        GameObject drawObj = Object.Instantiate(Resources.Load("SkillRangeAreaDraw/SkillRangeAreaDraw") as GameObject) as GameObject;
                        drawObj.name = SKILL_RANGE_AREAM_TF_NAME;
                        drawObj.transform.parent = skillObj;
                        drawObj.transform.localPosition = new Vector3(0, 0, 0);
                        drawObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                        DrawRange drawRange = drawObj.GetComponent<DrawRange>();
                        drawRange._color = color;
                        // Only this path sets a texture path on DrawRange.
                        drawRange._texturePath = strTexturePath;

                        SkillDynamicObject dynSkillObj = Singleton<Battle3DManager>.getInstance().SkillDynDataMgr.getSkillDynObj(idSkill);
                        if (dynSkillObj != null)
                        {
                            ////如果技能是单体绘制绘制的一个十字型
                            ////如果是多体绘制绘制的一个范围的形状

                            ESKillTargetScopeType targetScopeType = dynSkillObj.CfgData.eTargetScopeType;
                            // eSingle and eMulti set _bSingle explicitly, and eNone stops further
                            // setup.
                            if (targetScopeType == ESKillTargetScopeType.eSingle)
                            {
                                drawRange._bSingle = true;
                            }
                            else if (targetScopeType == ESKillTargetScopeType.eMulti)
                            {
                                drawRange._bSingle = false;
                            }
                            else if (targetScopeType == ESKillTargetScopeType.eNone)
                            {
                                return;
                            }

                            SkillAreaRule areaRule = dynSkillObj.CfgData.objRange;

                            //范围绘制区分出矩形与扇形(这一方面可以参考规则图)
                            if (areaRule._eType == SkillAreaRule.EAreaType.eSector)
                            {
                                //范围绘制区分出矩形与扇形
                                float fRadius = areaRule.Radius;
                                float fSectorAngle = areaRule.SectorAngle;
                                drawRange._angle = (int)fSectorAngle;       
                                drawRange._distance = fRadius;
                                drawRange._areaType = DrawRange.EAreaType.eAreaType_Sector;
                            }
                            else
                            {
                                float rectLength = areaRule.Length;
                                float rectWidth = areaRule.Width;
                                // Uses the same zero-width sector fallback as the event handler.
                                if (rectWidth == 0)
                                {
                                    drawRange._angle = 500;       // 360 >
                                    drawRange._distance = rectLength;
                                    drawRange._areaType = DrawRange.EAreaType.eAreaType_Sector;
                                }
                                else
                                {
                                    drawRange._rectangleArea = new Vector2(rectWidth, rectLength);
                                    drawRange._areaType = DrawRange.EAreaType.eAreaType_Rectangle;
                                }
                            }
                        }
                    }
                }
            }
        }

        // 隐藏范围绘制
        public void hideSkillRangeArea(int idPlayer)
        {
            // Removes both kinds of indicator for a caster: the named child under it and any
            // tracked target-parented one. Both need the caster transform, so when it is gone a
            // tracked entry stays in the dictionary.
            if (Singleton<Battle3DManager>.getInstance().BattlePlayerMgr != null)
            {
                Transform skillObj = Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getPlayerTrfm(idPlayer);
                if (skillObj != null)
                {
                    Transform oldRangeObj = skillObj.Find(SKILL_RANGE_AREAM_TF_NAME);
                    if (oldRangeObj != null)
                    {
                        // Destroyed immediately so that a show call in the same frame does not
                        // find the old child by name.
                        Object.DestroyImmediate(oldRangeObj.gameObject);
                    }
                    GameObject targetRangeObj;
                    if (m_targetRangeObjs.TryGetValue(idPlayer, out targetRangeObj))
                    {
                        if (targetRangeObj != null)
                        {
                            Object.DestroyImmediate(targetRangeObj);
                        }
                        // The entry is removed even when its object was already destroyed, so the
                        // dictionary holds no stale ids.
                        m_targetRangeObjs.Remove(idPlayer);
                    }
                }
            }
        }
    }
}
