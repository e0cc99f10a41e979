/*
 * Exposes a Battle2DManager component to Lua through SLua. Each static wrapper takes the manager
 * from stack slot 1 and reads its arguments from slot 2 onward with checkType or checkArray. It
 * then forwards the call or field access to the manager and pushes the results back. All wrappers
 * share one return rule: on success they push true first, then any results, and return the count
 * of values pushed; if anything in the try block throws, including a failed cast or argument read,
 * they return error(l, e) instead. None of these wrappers can be reached until reg runs against a
 * Lua state, which builds the type table, adds every wrapper and then creates the metatable.
 */
using System;
using System.Collections.Generic;
using LuaInterface;
using SLua;
using UnityEngine;

/// <summary>
/// Every member is static and holds no state of its own. Each one works only on the Lua stack it is
/// given and the manager instance found in slot 1, so one set of wrappers serves any number of
/// managers.
/// </summary>
public class Lua_Battle2DManager : SLua.LuaObject
{
    /// <summary>
    /// The attribute marks the method as a native-callable entry point. AOT builds need this
    /// because Lua reaches these methods through a function pointer, not through a managed call.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int InitData(IntPtr l)
    {
        // InitData takes no argument besides self. The manager's own InitData does all the work,
        // and Lua gets back only the success marker, one value in total.
        int result;
        try
        {
            // checkSelf reads the receiver from slot 1, so Lua must use the colon form, as in
            // manager:InitData(). A value of another type in slot 1 makes the cast below throw,
            // and the catch branch handles it.
            object self = checkSelf(l);
            ((Battle2DManager)self).InitData();
            // The leading true is counted in result, so a successful call hands exactly 1 value
            // back to Lua.
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            // Any exception from the self check, the cast or the manager call is passed to error.
            // Its return value becomes the value count in place of 1.
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Same shape as InitData: no arguments beyond self, and one pushed value on success.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int ClearData(IntPtr l)
    {
        int result;
        try
        {
            object self = checkSelf(l);
            ((Battle2DManager)self).ClearData();
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Forwards to ClearActiveBullet with no arguments. The only value returned to Lua is the
    /// success marker.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int ClearActiveBullet(IntPtr l)
    {
        int result;
        try
        {
            object self = checkSelf(l);
            ((Battle2DManager)self).ClearActiveBullet();
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Reads one integer from slot 2 before calling the manager. If slot 2 cannot be read as an
    /// int, checkType throws, so ClearActiveBulletByHero never runs.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int ClearActiveBulletByHero(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            int iNum;
            // Slot 2 is the first real argument, because slot 1 always holds the manager itself.
            checkType(l, 2, out iNum);
            battle2DManager.ClearActiveBulletByHero(iNum);
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Reads a single integer from slot 2 and passes it unchanged to RemoveHeroBullet. No range or
    /// existence check is made at this layer.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int RemoveHeroBullet(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            int num;
            checkType(l, 2, out num);
            battle2DManager.RemoveHeroBullet(num);
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Takes two arguments in stack order: an integer in slot 2 and a boolean in slot 3. For
    /// example, manager:SetHeroAutoAttack(5, true) passes iId 5 and bAttack true.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int SetHeroAutoAttack(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            int iId;
            checkType(l, 2, out iId);
            bool bAttack;
            // The boolean is read after the integer. If slot 3 fails to convert, the call aborts
            // before the manager is touched, even though slot 2 was already read.
            checkType(l, 3, out bAttack);
            battle2DManager.SetHeroAutoAttack(iId, bAttack);
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Unlike the void wrappers, this one returns two values: the true marker and the string that
    /// GetBulletPath produced for the key in slot 2.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int GetBulletPath(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            string str;
            checkType(l, 2, out str);
            string bulletPath = battle2DManager.GetBulletPath(str);
            pushValue(l, true);
            pushValue(l, bulletPath);
            // result is 2 whatever the returned string holds, because both pushes always run
            // before it is set.
            result = 2;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Mirrors GetBulletPath. It reads a string from slot 2 and returns true plus the manager's
    /// model path, 2 values in all.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int GetModelPath(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            string str;
            checkType(l, 2, out str);
            string modelPath = battle2DManager.GetModelPath(str);
            pushValue(l, true);
            pushValue(l, modelPath);
            result = 2;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Takes four arguments: an id in slot 2, a Transform in slot 3, then maxHp in slot 4 and
    /// currentHp in slot 5. Both hp values are plain integers, so if Lua swaps them this wrapper
    /// forwards the swapped values without complaint.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int CreateHero(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            int iId;
            checkType(l, 2, out iId);
            Transform trans;
            // The Transform read succeeds only if slot 3 holds a value SLua can convert to a
            // Transform. Otherwise the call aborts here and CreateHero is never called.
            checkType(l, 3, out trans);
            int maxHp;
            checkType(l, 4, out maxHp);
            int currentHp;
            checkType(l, 5, out currentHp);
            battle2DManager.CreateHero(iId, trans, maxHp, currentHp);
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Reads a hero id from slot 2 and forwards it to DeleteHero. Lua gets only the success marker
    /// back.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int DeleteHero(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            int iId;
            checkType(l, 2, out iId);
            battle2DManager.DeleteHero(iId);
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Takes seven arguments in slots 2 to 8 and passes them in that same order to CreateMonster.
    /// The last argument must convert to a Hashtable.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int CreateMonster(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            int iId;
            checkType(l, 2, out iId);
            int iNum;
            checkType(l, 3, out iNum);
            Transform parent;
            // parent is read from slot 4, between two integer slots. A caller that leaves out an
            // argument shifts every later slot and usually fails one of the later type checks.
            checkType(l, 4, out parent);
            int num;
            checkType(l, 5, out num);
            int maxHp;
            checkType(l, 6, out maxHp);
            float fCritRate;
            checkType(l, 7, out fCritRate);
            System.Collections.Hashtable info;
            // This table is read last, so a conversion failure here aborts the call after all
            // earlier slots are read but before the manager is touched.
            checkType<System.Collections.Hashtable>(l, 8, out info);
            battle2DManager.CreateMonster(iId, iNum, parent, num, maxHp, fCritRate, info);
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Takes eight arguments in slots 2 to 9: integers, floats, a Transform and a bool. The locals
    /// num and num2 carry the fifth and seventh parameters exactly as read.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int CreateBullet(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            int iSkillId;
            checkType(l, 2, out iSkillId);
            int heroId;
            checkType(l, 3, out heroId);
            int iDamagePoint;
            checkType(l, 4, out iDamagePoint);
            float num;
            checkType(l, 5, out num);
            Transform trans;
            checkType(l, 6, out trans);
            int num2;
            checkType(l, 7, out num2);
            float fAx;
            checkType(l, 8, out fAx);
            bool bIsFromCard;
            checkType(l, 9, out bIsFromCard);
            // The argument order here matches the stack order one to one. Reordering the checkType
            // calls without reordering this call would silently remap the Lua arguments.
            battle2DManager.CreateBullet(iSkillId, heroId, iDamagePoint, num, trans, num2, fAx, bIsFromCard);
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// The longest argument list in this binding: eleven values in slots 2 to 12, including two
    /// GameObjects in slots 4 and 5. It returns two values, true plus the boolean from FireBullet.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int FireBullet(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            int iMonsterNum;
            checkType(l, 2, out iMonsterNum);
            int iBulletNum;
            checkType(l, 3, out iBulletNum);
            GameObject heroGo;
            checkType(l, 4, out heroGo);
            GameObject monsterGo;
            checkType(l, 5, out monsterGo);
            int iSkillLv;
            checkType(l, 6, out iSkillLv);
            float fBulletTime;
            checkType(l, 7, out fBulletTime);
            int iBulletType;
            checkType(l, 8, out iBulletType);
            bool bIsRebound;
            checkType(l, 9, out bIsRebound);
            int iReboundType;
            checkType(l, 10, out iReboundType);
            int iTarNum;
            checkType(l, 11, out iTarNum);
            float fRandDis;
            checkType(l, 12, out fRandDis);
            // The wrapper gives no meaning of its own to b. It only pushes it as the second value,
            // so on success Lua gets true followed by the manager's answer.
            bool b = battle2DManager.FireBullet(iMonsterNum, iBulletNum, heroGo, monsterGo, iSkillLv, fBulletTime, iBulletType, bIsRebound, iReboundType, iTarNum, fRandDis);
            pushValue(l, true);
            pushValue(l, b);
            result = 2;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Reads a hero id from slot 2 and a skill id from slot 3. It returns true plus the boolean
    /// from CheckCanFireBullet, 2 values in all.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int CheckCanFireBullet(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            int heroId;
            checkType(l, 2, out heroId);
            int skillId;
            checkType(l, 3, out skillId);
            bool b = battle2DManager.CheckCanFireBullet(heroId, skillId);
            pushValue(l, true);
            pushValue(l, b);
            result = 2;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Takes two integers in slots 2 and 3, then a GameObject in slot 4, and forwards all three to
    /// AttackMonsterBySkill. Lua gets only the success marker back.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int AttackMonsterBySkill(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            int iMonsterId;
            checkType(l, 2, out iMonsterId);
            int iDanage;
            checkType(l, 3, out iDanage);
            GameObject monsteGo;
            checkType(l, 4, out monsteGo);
            battle2DManager.AttackMonsterBySkill(iMonsterId, iDanage, monsteGo);
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Takes five arguments: two integers, a boolean in slot 4, then two more integers in slots 5
    /// and 6. All five go to AttackMonster in the order they were read.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int AttackMonster(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            int iMonsterId;
            checkType(l, 2, out iMonsterId);
            int iDanage;
            checkType(l, 3, out iDanage);
            bool isCrit;
            checkType(l, 4, out isCrit);
            int heroId;
            checkType(l, 5, out heroId);
            int num;
            checkType(l, 6, out num);
            battle2DManager.AttackMonster(iMonsterId, iDanage, isCrit, heroId, num);
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Reads a monster id from slot 2 and forwards it to PlayMonsterDie. Nothing but the success
    /// marker is pushed.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int PlayMonsterDie(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            int iMonsterId;
            checkType(l, 2, out iMonsterId);
            battle2DManager.PlayMonsterDie(iMonsterId);
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Same one-integer pattern as PlayMonsterDie, forwarding to PlayMonsterRelife.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int PlayMonsterRelife(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            int iMonsterId;
            checkType(l, 2, out iMonsterId);
            battle2DManager.PlayMonsterRelife(iMonsterId);
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Reads an integer from slot 2, a string from slot 3 and an integer from slot 4, then forwards
    /// them to PlayMonsterAnimation. The string goes through as given.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int PlayMonsterAnimation(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            int iMonsterId;
            checkType(l, 2, out iMonsterId);
            string sAniName;
            checkType(l, 3, out sAniName);
            int num;
            checkType(l, 4, out num);
            battle2DManager.PlayMonsterAnimation(iMonsterId, sAniName, num);
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Reads a monster id from slot 2 and forwards it to DestroyMonster. Lua gets back one value on
    /// success.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int DestroyMonster(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            int monsterId;
            checkType(l, 2, out monsterId);
            battle2DManager.DestroyMonster(monsterId);
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Reads x from slot 2 and y from slot 3 and passes them as read. This layer checks no range.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int InitMapInfo(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            int x;
            checkType(l, 2, out x);
            int y;
            checkType(l, 3, out y);
            battle2DManager.InitMapInfo(x, y);
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Slots 2 and 3 are read with checkArray into int arrays, so Lua passes tables of numbers
    /// there. Slot 4 is a plain integer. This wrapper compares nothing between the two arrays.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int AddMonsterPath(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            int[] sPath;
            // checkArray throws if slot 2 cannot be converted. In that case neither array reaches
            // AddMonsterPath.
            checkArray(l, 2, out sPath);
            int[] sTag;
            checkArray(l, 3, out sTag);
            int getOutSpeed;
            checkType(l, 4, out getOutSpeed);
            battle2DManager.AddMonsterPath(sPath, sTag, getOutSpeed);
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Reads a monster id from slot 2 and returns true plus the manager's boolean answer, 2 values
    /// in all.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int IsMonsterExist(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            int monsterId;
            checkType(l, 2, out monsterId);
            bool b = battle2DManager.IsMonsterExist(monsterId);
            pushValue(l, true);
            pushValue(l, b);
            result = 2;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Even with the Is prefix, the manager returns an int here, and that int is pushed as the
    /// second value. If the manager returns 3, Lua receives true and 3.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int IsMonsterTypeAlive(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            int type;
            checkType(l, 2, out type);
            int num = battle2DManager.IsMonsterTypeAlive(type);
            pushValue(l, true);
            pushValue(l, num);
            result = 2;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Reads a bullet id from slot 2 and forwards it to SetBulletToFly. Only the success marker
    /// comes back.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int SetBulletToFly(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            int bulletId;
            checkType(l, 2, out bulletId);
            battle2DManager.SetBulletToFly(bulletId);
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Reads two integers, a monster id in slot 2 and a path index in slot 3, and forwards them in
    /// that order.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int SetMonsterPositionByIndex(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            int monsterId;
            checkType(l, 2, out monsterId);
            int lastPathIndex;
            checkType(l, 3, out lastPathIndex);
            battle2DManager.SetMonsterPositionByIndex(monsterId, lastPathIndex);
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Reads a float from slot 2 and passes it to the manager's SetTimeScale. This wrapper enforces
    /// no bounds, so zero or negative values go through unchanged.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int SetTimeScale(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            float timeScale;
            checkType(l, 2, out timeScale);
            battle2DManager.SetTimeScale(timeScale);
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Reads a boolean from slot 2 and forwards it to SetIsPress. Lua gets one value back.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int SetIsPress(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            bool isPress;
            checkType(l, 2, out isPress);
            battle2DManager.SetIsPress(isPress);
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// This delegate field has only a setter. reg registers it with a null getter, so Lua can
    /// change the callbacks but never read them back.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set_onMonsterCreateCallBack(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            Battle2DManager.MonsterCreateCallBack value;
            // checkDelegate converts the Lua value in slot 2 into the delegate type and returns an
            // operation code. 0 replaces the field, 1 combines value into it, and 2 removes value
            // from it.
            int num = LuaDelegation.checkDelegate(l, 2, out value);
            if (num == 0)
            {
                // Plain assignment drops every delegate already attached and keeps only value.
                battle2DManager.onMonsterCreateCallBack = value;
            }
            else if (num == 1)
            {
                // Combining onto a null field just yields value, so the add code also works for
                // the first subscription.
                battle2DManager.onMonsterCreateCallBack += value;
            }
            else if (num == 2)
            {
                // Removing a delegate that is not in the invocation list leaves the field as it
                // was.
                battle2DManager.onMonsterCreateCallBack -= value;
            }
            // A code other than 0, 1 or 2 skips every branch, so the field stays unchanged but the
            // call still reports success.
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Uses the same assign, add and remove dispatch as set_onMonsterCreateCallBack, but the target
    /// field has the MonsterDisappearCallBack type.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set_onMonsterMoveOverCallBack(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            Battle2DManager.MonsterDisappearCallBack value;
            int num = LuaDelegation.checkDelegate(l, 2, out value);
            if (num == 0)
            {
                battle2DManager.onMonsterMoveOverCallBack = value;
            }
            else if (num == 1)
            {
                battle2DManager.onMonsterMoveOverCallBack += value;
            }
            else if (num == 2)
            {
                battle2DManager.onMonsterMoveOverCallBack -= value;
            }
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Uses the same three-way dispatch on the checkDelegate code, applied to onHeroCreateCallBack.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set_onHeroCreateCallBack(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            Battle2DManager.HeroCreateCallBack value;
            int num = LuaDelegation.checkDelegate(l, 2, out value);
            if (num == 0)
            {
                battle2DManager.onHeroCreateCallBack = value;
            }
            else if (num == 1)
            {
                battle2DManager.onHeroCreateCallBack += value;
            }
            else if (num == 2)
            {
                battle2DManager.onHeroCreateCallBack -= value;
            }
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Uses the same three-way dispatch on the checkDelegate code, applied to onBulletMoveComplete.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set_onBulletMoveComplete(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            Battle2DManager.OnBulletMoveComplete value;
            int num = LuaDelegation.checkDelegate(l, 2, out value);
            if (num == 0)
            {
                battle2DManager.onBulletMoveComplete = value;
            }
            else if (num == 1)
            {
                battle2DManager.onBulletMoveComplete += value;
            }
            else if (num == 2)
            {
                battle2DManager.onBulletMoveComplete -= value;
            }
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Uses the same three-way dispatch on the checkDelegate code, applied to onFireCallBack.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set_onFireCallBack(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            Battle2DManager.OnFireCallBack value;
            int num = LuaDelegation.checkDelegate(l, 2, out value);
            if (num == 0)
            {
                battle2DManager.onFireCallBack = value;
            }
            else if (num == 1)
            {
                battle2DManager.onFireCallBack += value;
            }
            else if (num == 2)
            {
                battle2DManager.onFireCallBack -= value;
            }
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Uses the same three-way dispatch on the checkDelegate code, applied to
    /// onFireCompleteCallBack. It is the last of the six write-only delegate setters.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set_onFireCompleteCallBack(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            Battle2DManager.OnFireCompleteCallBack value;
            int num = LuaDelegation.checkDelegate(l, 2, out value);
            if (num == 0)
            {
                battle2DManager.onFireCompleteCallBack = value;
            }
            else if (num == 1)
            {
                battle2DManager.onFireCompleteCallBack += value;
            }
            else if (num == 2)
            {
                battle2DManager.onFireCompleteCallBack -= value;
            }
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Each field getter pushes true and then the current field value, and returns 2. Nothing is
    /// cached, so every read reflects the manager at call time.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int get_targetIcon(IntPtr l)
    {
        int result;
        try
        {
            object self = checkSelf(l);
            pushValue(l, true);
            pushValue(l, ((Battle2DManager)self).targetIcon);
            result = 2;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Each field setter reads the new value from slot 2 and writes it straight into the field.
    /// Nothing is validated and no notification runs in between.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set_targetIcon(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            GameObject targetIcon;
            checkType(l, 2, out targetIcon);
            battle2DManager.targetIcon = targetIcon;
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Pushes the current bulletRoot Transform after the success marker, 2 values in all.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int get_bulletRoot(IntPtr l)
    {
        int result;
        try
        {
            object self = checkSelf(l);
            pushValue(l, true);
            pushValue(l, ((Battle2DManager)self).bulletRoot);
            result = 2;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Overwrites bulletRoot with the Transform read from slot 2. A value that cannot convert
    /// aborts the call and leaves the old reference in place.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set_bulletRoot(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            Transform bulletRoot;
            checkType(l, 2, out bulletRoot);
            battle2DManager.bulletRoot = bulletRoot;
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Pushes the integer targetMonsterId after the success marker.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int get_targetMonsterId(IntPtr l)
    {
        int result;
        try
        {
            object self = checkSelf(l);
            pushValue(l, true);
            pushValue(l, ((Battle2DManager)self).targetMonsterId);
            result = 2;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Writes targetMonsterId from slot 2. The value is not checked against any monster that
    /// exists.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set_targetMonsterId(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            int targetMonsterId;
            checkType(l, 2, out targetMonsterId);
            battle2DManager.targetMonsterId = targetMonsterId;
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// The C# field name begins with an underscore, so reg registers it as "_bQuitBattle", and Lua
    /// must use that exact name.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int get__bQuitBattle(IntPtr l)
    {
        int result;
        try
        {
            object self = checkSelf(l);
            pushValue(l, true);
            pushValue(l, ((Battle2DManager)self)._bQuitBattle);
            result = 2;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Writes the boolean from slot 2 into _bQuitBattle. The value is stored as is.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set__bQuitBattle(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            bool bQuitBattle;
            checkType(l, 2, out bQuitBattle);
            battle2DManager._bQuitBattle = bQuitBattle;
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Pushes the boolean _bPause after the success marker, 2 values in all.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int get__bPause(IntPtr l)
    {
        int result;
        try
        {
            object self = checkSelf(l);
            pushValue(l, true);
            pushValue(l, ((Battle2DManager)self)._bPause);
            result = 2;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Overwrites _bPause with the boolean from slot 2. This wrapper only stores the flag and does
    /// nothing else with it.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set__bPause(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            bool bPause;
            checkType(l, 2, out bPause);
            battle2DManager._bPause = bPause;
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Pushes the integer MapX after the success marker.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int get_MapX(IntPtr l)
    {
        int result;
        try
        {
            object self = checkSelf(l);
            pushValue(l, true);
            pushValue(l, ((Battle2DManager)self).MapX);
            result = 2;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Writes MapX directly from slot 2. It sets only this one value and leaves MapY and every
    /// other field as they were.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set_MapX(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            int mapX;
            checkType(l, 2, out mapX);
            battle2DManager.MapX = mapX;
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Pushes the integer MapY after the success marker.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int get_MapY(IntPtr l)
    {
        int result;
        try
        {
            object self = checkSelf(l);
            pushValue(l, true);
            pushValue(l, ((Battle2DManager)self).MapY);
            result = 2;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Writes MapY directly from slot 2, independently of MapX.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set_MapY(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            int mapY;
            checkType(l, 2, out mapY);
            battle2DManager.MapY = mapY;
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Pushes the integer talkMonsterId after the success marker.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int get_talkMonsterId(IntPtr l)
    {
        int result;
        try
        {
            object self = checkSelf(l);
            pushValue(l, true);
            pushValue(l, ((Battle2DManager)self).talkMonsterId);
            result = 2;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Writes talkMonsterId from slot 2. The id is not checked against any monster here.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set_talkMonsterId(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            int talkMonsterId;
            checkType(l, 2, out talkMonsterId);
            battle2DManager.talkMonsterId = talkMonsterId;
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Pushes the bulletTarGo GameObject reference after the success marker.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int get_bulletTarGo(IntPtr l)
    {
        int result;
        try
        {
            object self = checkSelf(l);
            pushValue(l, true);
            pushValue(l, ((Battle2DManager)self).bulletTarGo);
            result = 2;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Overwrites bulletTarGo with the GameObject read from slot 2.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set_bulletTarGo(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            GameObject bulletTarGo;
            checkType(l, 2, out bulletTarGo);
            battle2DManager.bulletTarGo = bulletTarGo;
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Pushes the talkObj GameObject reference after the success marker.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int get_talkObj(IntPtr l)
    {
        int result;
        try
        {
            object self = checkSelf(l);
            pushValue(l, true);
            pushValue(l, ((Battle2DManager)self).talkObj);
            result = 2;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Overwrites talkObj with the GameObject read from slot 2.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set_talkObj(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            GameObject talkObj;
            checkType(l, 2, out talkObj);
            battle2DManager.talkObj = talkObj;
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Pushes the boolean bRebound after the success marker.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int get_bRebound(IntPtr l)
    {
        int result;
        try
        {
            object self = checkSelf(l);
            pushValue(l, true);
            pushValue(l, ((Battle2DManager)self).bRebound);
            result = 2;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Writes bRebound from slot 2. This is the manager field with that name, separate from the
    /// bIsRebound argument FireBullet receives.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set_bRebound(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            bool bRebound;
            checkType(l, 2, out bRebound);
            battle2DManager.bRebound = bRebound;
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Pushes the manager's dictionary reference itself after the success marker. No copy is made
    /// in this wrapper.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int get__dicModelPreload(IntPtr l)
    {
        int result;
        try
        {
            object self = checkSelf(l);
            pushValue(l, true);
            pushValue(l, ((Battle2DManager)self)._dicModelPreload);
            result = 2;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Replaces the whole dictionary reference with the one read from slot 2. Entries that were in
    /// the previous dictionary can no longer be reached through this field.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set__dicModelPreload(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            Dictionary<int, GameObject> dicModelPreload;
            checkType(l, 2, out dicModelPreload);
            battle2DManager._dicModelPreload = dicModelPreload;
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Pushes the manager's hero dictionary, keyed by int with HeroComponent values, after the
    /// success marker.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int get__dicHeroObject(IntPtr l)
    {
        int result;
        try
        {
            object self = checkSelf(l);
            pushValue(l, true);
            pushValue(l, ((Battle2DManager)self)._dicHeroObject);
            result = 2;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Swaps the entire hero dictionary for the one read from slot 2. The manager's other
    /// dictionaries are left as they were.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set__dicHeroObject(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            Dictionary<int, HeroComponent> dicHeroObject;
            checkType(l, 2, out dicHeroObject);
            battle2DManager._dicHeroObject = dicHeroObject;
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Pushes the manager's monster dictionary, keyed by int with MonsterComponent values, after
    /// the success marker.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int get__dicMonsterObject(IntPtr l)
    {
        int result;
        try
        {
            object self = checkSelf(l);
            pushValue(l, true);
            pushValue(l, ((Battle2DManager)self)._dicMonsterObject);
            result = 2;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Replaces the monster dictionary reference wholesale with the one from slot 2.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set__dicMonsterObject(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            Dictionary<int, MonsterComponent> dicMonsterObject;
            checkType(l, 2, out dicMonsterObject);
            battle2DManager._dicMonsterObject = dicMonsterObject;
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Pushes the bullet preload dictionary, int to GameObject, after the success marker.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int get__dicBulletPreload(IntPtr l)
    {
        int result;
        try
        {
            object self = checkSelf(l);
            pushValue(l, true);
            pushValue(l, ((Battle2DManager)self)._dicBulletPreload);
            result = 2;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Replaces the bullet preload dictionary reference with the one from slot 2.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set__dicBulletPreload(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            Dictionary<int, GameObject> dicBulletPreload;
            checkType(l, 2, out dicBulletPreload);
            battle2DManager._dicBulletPreload = dicBulletPreload;
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Pushes the active bullet dictionary, where each int key maps to a list of BulletComponent,
    /// after the success marker.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int get__dicBulletObject(IntPtr l)
    {
        int result;
        try
        {
            object self = checkSelf(l);
            pushValue(l, true);
            pushValue(l, ((Battle2DManager)self)._dicBulletObject);
            result = 2;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// The value must convert to a dictionary of lists. Once assigned, it fully replaces the field,
    /// lists included.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set__dicBulletObject(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            Dictionary<int, List<BulletComponent>> dicBulletObject;
            checkType(l, 2, out dicBulletObject);
            battle2DManager._dicBulletObject = dicBulletObject;
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Pushes the list of nested MapPath entries after the success marker.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int get__pathList(IntPtr l)
    {
        int result;
        try
        {
            object self = checkSelf(l);
            pushValue(l, true);
            pushValue(l, ((Battle2DManager)self)._pathList);
            result = 2;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Replaces _pathList with a list of MapPath read from slot 2. AddMonsterPath and this setter
    /// both reach path data, but this one swaps the whole list.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set__pathList(IntPtr l)
    {
        int result;
        try
        {
            Battle2DManager battle2DManager = (Battle2DManager)checkSelf(l);
            List<Battle2DManager.MapPath> pathList;
            checkType(l, 2, out pathList);
            battle2DManager._pathList = pathList;
            pushValue(l, true);
            result = 1;
        }
        catch (Exception e)
        {
            result = error(l, e);
        }
        return result;
    }

    /// <summary>
    /// Must run against a Lua state before any Lua code uses Battle2DManager. The calls are
    /// ordered: getTypeTable opens the type table, the addMember calls fill it, and
    /// createTypeMetatable closes it.
    /// </summary>
    public static void reg(IntPtr l)
    {
        getTypeTable(l, "Battle2DManager");
        // Every method wrapper in this class is listed here, one call each. A wrapper left off
        // this list could not be reached from Lua.
        addMember(l, new LuaCSFunction(InitData));
        addMember(l, new LuaCSFunction(ClearData));
        addMember(l, new LuaCSFunction(ClearActiveBullet));
        addMember(l, new LuaCSFunction(ClearActiveBulletByHero));
        addMember(l, new LuaCSFunction(RemoveHeroBullet));
        addMember(l, new LuaCSFunction(SetHeroAutoAttack));
        addMember(l, new LuaCSFunction(GetBulletPath));
        addMember(l, new LuaCSFunction(GetModelPath));
        addMember(l, new LuaCSFunction(CreateHero));
        addMember(l, new LuaCSFunction(DeleteHero));
        addMember(l, new LuaCSFunction(CreateMonster));
        addMember(l, new LuaCSFunction(CreateBullet));
        addMember(l, new LuaCSFunction(FireBullet));
        addMember(l, new LuaCSFunction(CheckCanFireBullet));
        addMember(l, new LuaCSFunction(AttackMonsterBySkill));
        addMember(l, new LuaCSFunction(AttackMonster));
        addMember(l, new LuaCSFunction(PlayMonsterDie));
        addMember(l, new LuaCSFunction(PlayMonsterRelife));
        addMember(l, new LuaCSFunction(PlayMonsterAnimation));
        addMember(l, new LuaCSFunction(DestroyMonster));
        addMember(l, new LuaCSFunction(InitMapInfo));
        addMember(l, new LuaCSFunction(AddMonsterPath));
        addMember(l, new LuaCSFunction(IsMonsterExist));
        addMember(l, new LuaCSFunction(IsMonsterTypeAlive));
        addMember(l, new LuaCSFunction(SetBulletToFly));
        addMember(l, new LuaCSFunction(SetMonsterPositionByIndex));
        addMember(l, new LuaCSFunction(SetTimeScale));
        addMember(l, new LuaCSFunction(SetIsPress));
        // Delegate entries pass null as the getter and the setter as the fourth argument, which
        // makes these six names write-only from Lua.
        addMember(l, "onMonsterCreateCallBack", null, new LuaCSFunction(set_onMonsterCreateCallBack), true);
        addMember(l, "onMonsterMoveOverCallBack", null, new LuaCSFunction(set_onMonsterMoveOverCallBack), true);
        addMember(l, "onHeroCreateCallBack", null, new LuaCSFunction(set_onHeroCreateCallBack), true);
        addMember(l, "onBulletMoveComplete", null, new LuaCSFunction(set_onBulletMoveComplete), true);
        addMember(l, "onFireCallBack", null, new LuaCSFunction(set_onFireCallBack), true);
        addMember(l, "onFireCompleteCallBack", null, new LuaCSFunction(set_onFireCompleteCallBack), true);
        // Field entries pass both a getter and a setter. The string is the name Lua code uses, and
        // it matches the C# field name exactly, underscores included.
        addMember(l, "targetIcon", new LuaCSFunction(get_targetIcon), new LuaCSFunction(set_targetIcon), true);
        addMember(l, "bulletRoot", new LuaCSFunction(get_bulletRoot), new LuaCSFunction(set_bulletRoot), true);
        addMember(l, "targetMonsterId", new LuaCSFunction(get_targetMonsterId), new LuaCSFunction(set_targetMonsterId), true);
        addMember(l, "_bQuitBattle", new LuaCSFunction(get__bQuitBattle), new LuaCSFunction(set__bQuitBattle), true);
        addMember(l, "_bPause", new LuaCSFunction(get__bPause), new LuaCSFunction(set__bPause), true);
        addMember(l, "MapX", new LuaCSFunction(get_MapX), new LuaCSFunction(set_MapX), true);
        addMember(l, "MapY", new LuaCSFunction(get_MapY), new LuaCSFunction(set_MapY), true);
        addMember(l, "talkMonsterId", new LuaCSFunction(get_talkMonsterId), new LuaCSFunction(set_talkMonsterId), true);
        addMember(l, "bulletTarGo", new LuaCSFunction(get_bulletTarGo), new LuaCSFunction(set_bulletTarGo), true);
        addMember(l, "talkObj", new LuaCSFunction(get_talkObj), new LuaCSFunction(set_talkObj), true);
        addMember(l, "bRebound", new LuaCSFunction(get_bRebound), new LuaCSFunction(set_bRebound), true);
        addMember(l, "_dicModelPreload", new LuaCSFunction(get__dicModelPreload), new LuaCSFunction(set__dicModelPreload), true);
        addMember(l, "_dicHeroObject", new LuaCSFunction(get__dicHeroObject), new LuaCSFunction(set__dicHeroObject), true);
        addMember(l, "_dicMonsterObject", new LuaCSFunction(get__dicMonsterObject), new LuaCSFunction(set__dicMonsterObject), true);
        addMember(l, "_dicBulletPreload", new LuaCSFunction(get__dicBulletPreload), new LuaCSFunction(set__dicBulletPreload), true);
        addMember(l, "_dicBulletObject", new LuaCSFunction(get__dicBulletObject), new LuaCSFunction(set__dicBulletObject), true);
        addMember(l, "_pathList", new LuaCSFunction(get__pathList), new LuaCSFunction(set__pathList), true);
        // No constructor function is supplied, and MonoBehaviour is named as the parent type of
        // this metatable. It comes after all members are added so that the finished table is what
        // gets linked.
        createTypeMetatable(l, null, typeof(Battle2DManager), typeof(MonoBehaviour));
    }
}
