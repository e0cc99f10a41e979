/*
 * Exposes the `MonsterComponent` type to Lua scripts through SLua, so scripts can create
 * instances, call its methods and read or write its fields. Each static wrapper takes the raw Lua
 * state, reads the instance from stack slot 1 and any arguments from slot 2 onward, calls into the
 * component, and pushes `true` ahead of any result. `reg` ties everything together: it opens the
 * type table named "MonsterComponent", adds each wrapper as a method or as a getter/setter pair,
 * and finally creates the metatable with `constructor` attached. None of the wrappers is reachable
 * from Lua until `reg` has run against that state.
 */
using System;
using System.Collections.Generic;
using LuaInterface;
using SLua;
using DragonBones;
using UnityEngine;
using Object = UnityEngine.Object;
/// <summary>
/// Inherits the stack helpers `checkSelf`, `checkType`, `pushValue`, `error`, `addMember`,
/// `getTypeTable` and `createTypeMetatable` from `LuaObject`; every member below is static and
/// keeps no state of its own.
/// </summary>
public class Lua_MonsterComponent : LuaObject {
	/// <summary>
	/// The `MonoPInvokeCallback` attribute, marking the method as a `LuaCSFunction` callback, is
	/// needed so the static method can be passed to native Lua as a function pointer; each wrapper
	/// in this class carries it for the same reason.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int constructor(IntPtr l) {
		try {
			MonsterComponent o;
			// Builds the component with a plain `new`, taking no arguments from the Lua stack, so
			// any setup the object needs must come later through the field setters or method
			// wrappers.
			o=new MonsterComponent();
			// The leading `true` comes before the new object, and the returned 2 counts both
			// values, so Lua receives the flag first and the instance second.
			pushValue(l,true);
			pushValue(l,o);
			return 2;
		}
		catch(Exception e) {
			// Every wrapper ends in this same catch, so a C# exception never unwinds across the
			// native boundary; instead `error` receives it, and its return value becomes the
			// number of results handed back to Lua.
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int Shake(IntPtr l) {
		try {
			// Slot 1 holds the instance the Lua method was called on, which is why real arguments
			// start at slot 2. For example, `comp:Shake(0.5, 2)` puts `comp` in slot 1, 0.5 in
			// slot 2 and 2 in slot 3.
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			System.Single a1;
			checkType(l,2,out a1);
			System.Single a2;
			checkType(l,3,out a2);
			// Both floats are passed in stack order, so a1 is always the first Lua argument after
			// the instance and a2 the second.
			self.Shake(a1,a2);
			pushValue(l,true);
			// A void call returns a count of 1: just the `true` flag, with no value after it.
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int SetColor(IntPtr l) {
		try {
			// This follows the same shape as `Shake`, with five float arguments read from slots 2
			// through 6.
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			System.Single a1;
			checkType(l,2,out a1);
			System.Single a2;
			checkType(l,3,out a2);
			System.Single a3;
			checkType(l,4,out a3);
			System.Single a4;
			checkType(l,5,out a4);
			System.Single a5;
			checkType(l,6,out a5);
			// Arguments keep their stack order. `comp:SetColor(1, 0, 0, 1, 0.2)` gives a1=1, a2=0,
			// a3=0, a4=1 and a5=0.2, with no reordering or scaling on this side.
			self.SetColor(a1,a2,a3,a4,a5);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int GetCenterPos(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			UnityEngine.Vector3 o;
			// The only method wrapper here that returns data. The `Vector3` is a struct, so Lua
			// gets the position as it stood at the time of this call, not a live link to the
			// component.
			o=self.GetCenterPos();
			pushValue(l,true);
			pushValue(l,o);
			// The count of 2 covers the flag and the position.
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int ShowAttacked(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			// Takes no arguments beyond the instance, so any extra values a script passes are
			// never read.
			self.ShowAttacked();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int GetSlot(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			System.String a1;
			checkType(l,2,out a1);
			// The string comes from slot 2, but after the call only the `true` flag is pushed, so
			// nothing from `GetSlot` reaches Lua through this wrapper.
			self.GetSlot(a1);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int registerDBEventListener(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			// A plain forwarding call with no arguments. Whatever listener setup
			// `registerDBEventListener` does happens on the C# side only, and this wrapper returns
			// just the flag.
			self.registerDBEventListener();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int MoveForward(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			System.Single a1;
			checkType(l,2,out a1);
			// Forwards one float from slot 2 unchanged.
			self.MoveForward(a1);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int SetSpeed(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			System.Single a1;
			checkType(l,2,out a1);
			// This method route is separate from the `speed` field setter registered below.
			// Writing `speed` from Lua assigns the field directly and does not go through
			// `SetSpeed`.
			self.SetSpeed(a1);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int Destroy(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			// Calls the component's own `Destroy` method on the instance.
			self.Destroy();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int ClearMat_s(IntPtr l) {
		try {
			// `ClearMat` is a static method of the type, and the four static material dictionaries
			// exposed further down are class-wide as well.
			MonsterComponent.ClearMat();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_modelId(IntPtr l) {
		try {
			// The getters all follow one shape: fetch the instance, push the flag, then push the
			// field's current value, and return 2.
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.modelId);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_modelId(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			System.Int32 v;
			// The setters all follow one shape: the new value is in slot 2, because Lua property
			// assignment passes the instance in slot 1 and the value after it. They return only
			// the flag.
			checkType(l,2,out v);
			// This writes the field directly; no C# method runs as part of the assignment.
			self.modelId=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_MonsterType(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.MonsterType);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_MonsterType(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			System.Int32 v;
			checkType(l,2,out v);
			self.MonsterType=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_MonsterId(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.MonsterId);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_MonsterId(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			System.Int32 v;
			checkType(l,2,out v);
			self.MonsterId=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_createDelayTime(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.createDelayTime);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_createDelayTime(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			System.Single v;
			checkType(l,2,out v);
			self.createDelayTime=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PathId(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.PathId);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_PathId(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			System.Int32 v;
			checkType(l,2,out v);
			self.PathId=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_monsterObj(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			pushValue(l,true);
			// The value pushed is the `GameObject` reference held in the field at this moment.
			pushValue(l,self.monsterObj);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_monsterObj(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			UnityEngine.GameObject v;
			// Reads a `GameObject` from slot 2 and stores the reference in the field.
			checkType(l,2,out v);
			self.monsterObj=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_hpObj(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.hpObj);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_hpObj(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			UnityEngine.GameObject v;
			checkType(l,2,out v);
			self.hpObj=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_parentTr(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.parentTr);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_parentTr(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			UnityEngine.Transform v;
			// Reads a `Transform` from slot 2 and stores it in `parentTr`.
			checkType(l,2,out v);
			self.parentTr=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_model_z(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.model_z);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_model_z(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			// Reads a DragonBones `UnityArmatureComponent` from slot 2. `model_z` and `model_c`
			// each hold their own armature reference and are set independently.
			DragonBones.UnityArmatureComponent v;
			checkType(l,2,out v);
			self.model_z=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_model_c(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.model_c);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_model_c(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			DragonBones.UnityArmatureComponent v;
			checkType(l,2,out v);
			self.model_c=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_nowIndex(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.nowIndex);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_nowIndex(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			System.Int32 v;
			checkType(l,2,out v);
			// Stores the index exactly as read from slot 2; no range check is done here.
			self.nowIndex=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_toPosition(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			pushValue(l,true);
			// `Vector3` is a value type, so Lua gets a copy. Changing that copy in a script does
			// not move `toPosition` until it is written back through `set_toPosition`.
			pushValue(l,self.toPosition);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_toPosition(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			UnityEngine.Vector3 v;
			// Reads a `Vector3` from slot 2. The assignment below replaces the whole struct, so
			// there is no way to set a single component here.
			checkType(l,2,out v);
			self.toPosition=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_forward(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.forward);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_forward(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			UnityEngine.Vector3 v;
			checkType(l,2,out v);
			self.forward=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_speed(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.speed);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_speed(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			System.Single v;
			checkType(l,2,out v);
			// Assigning `speed` here skips `SetSpeed`, as noted above.
			self.speed=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_status(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.status);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_status(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			System.Int32 v;
			checkType(l,2,out v);
			// `status` and `type` are plain `Int32` fields, and any integer read from the stack is
			// stored as is.
			self.status=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_type(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.type);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_type(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			System.Int32 v;
			checkType(l,2,out v);
			self.type=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_delayDestroy(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.delayDestroy);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_delayDestroy(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			System.Boolean v;
			// The Boolean value comes from slot 2 and is written straight into `delayDestroy`.
			checkType(l,2,out v);
			self.delayDestroy=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_pList(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.pList);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_pList(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			PListMono v;
			// Reads a `PListMono` from slot 2 and stores it in `pList`.
			checkType(l,2,out v);
			self.pList=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_passDis(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.passDis);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_passDis(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			System.Single v;
			checkType(l,2,out v);
			self.passDis=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PlayAnimationName(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.PlayAnimationName);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_PlayAnimationName(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			System.String v;
			checkType(l,2,out v);
			// The string is stored as read from slot 2, and nothing checks it against any list of
			// animation names.
			self.PlayAnimationName=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_sizeX(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.sizeX);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_sizeX(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			System.Single v;
			checkType(l,2,out v);
			self.sizeX=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_sizeY(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.sizeY);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_sizeY(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			System.Single v;
			checkType(l,2,out v);
			self.sizeY=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_bFreeze(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.bFreeze);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_bFreeze(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			System.Boolean v;
			checkType(l,2,out v);
			// `bFreeze` is a plain Boolean field; setting it from Lua runs no other code.
			self.bFreeze=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_centerPos1(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.centerPos1);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_centerPos1(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			UnityEngine.Vector3 v;
			checkType(l,2,out v);
			// `centerPos1` and `centerPos2` are stored fields set independently of each other.
			// They are separate from `GetCenterPos`, which is a method call.
			self.centerPos1=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_centerPos2(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.centerPos2);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_centerPos2(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			UnityEngine.Vector3 v;
			checkType(l,2,out v);
			self.centerPos2=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_attackedRange(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.attackedRange);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_attackedRange(IntPtr l) {
		try {
			MonsterComponent self=(MonsterComponent)checkSelf(l);
			System.Single v;
			checkType(l,2,out v);
			// The float is stored as read from slot 2, with no clamping.
			self.attackedRange=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_originalMat_z(IntPtr l) {
		try {
			// The static getters skip `checkSelf` and read class-level fields, so every instance
			// and script sees the same dictionary.
			pushValue(l,true);
			// This pushes the dictionary object held in the static field.
			pushValue(l,MonsterComponent.originalMat_z);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_originalMat_z(IntPtr l) {
		try {
			System.Collections.Generic.Dictionary<System.Int32,UnityEngine.Material> v;
			// The value is still read from slot 2, the same slot used by the instance setters.
			checkType(l,2,out v);
			// This replaces the class-wide dictionary for every instance at once, not just one
			// monster's entry.
			MonsterComponent.originalMat_z=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_originalMat_c(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,MonsterComponent.originalMat_c);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_originalMat_c(IntPtr l) {
		try {
			System.Collections.Generic.Dictionary<System.Int32,UnityEngine.Material> v;
			checkType(l,2,out v);
			// Like `set_originalMat_z`, this swaps the entire shared dictionary.
			MonsterComponent.originalMat_c=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_colorMat_z(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,MonsterComponent.colorMat_z);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_colorMat_z(IntPtr l) {
		try {
			System.Collections.Generic.Dictionary<System.Int32,UnityEngine.Material> v;
			checkType(l,2,out v);
			// Like `set_originalMat_z`, this swaps the entire shared dictionary for every
			// instance.
			MonsterComponent.colorMat_z=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_colorMat_c(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,MonsterComponent.colorMat_c);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_colorMat_c(IntPtr l) {
		try {
			System.Collections.Generic.Dictionary<System.Int32,UnityEngine.Material> v;
			checkType(l,2,out v);
			// Like `set_originalMat_z`, this swaps the entire shared dictionary for every
			// instance.
			MonsterComponent.colorMat_c=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	/// <summary>
	/// Registration must run once per Lua state before scripts use "MonsterComponent". The table is
	/// opened first, members are added, and the metatable is created last.
	/// </summary>
	static public void reg(IntPtr l) {
		// Opens the type table that each following `addMember` call fills. The name given here is
		// the one Lua scripts use for the type.
		getTypeTable(l,"MonsterComponent");
		// Method wrappers are added by delegate alone. Each is listed under its C# method name, so
		// a wrapper renamed here changes its script-visible name too.
		addMember(l,Shake);
		addMember(l,SetColor);
		addMember(l,GetCenterPos);
		addMember(l,ShowAttacked);
		addMember(l,GetSlot);
		addMember(l,registerDBEventListener);
		addMember(l,MoveForward);
		addMember(l,SetSpeed);
		addMember(l,Destroy);
		// Registered under the name `ClearMat_s`, the same as the other method wrappers.
		addMember(l,ClearMat_s);
		// Fields are added as a name plus a getter/setter pair. The final `true` marks an instance
		// member, so the getter and setter expect the object in slot 1.
		addMember(l,"modelId",get_modelId,set_modelId,true);
		addMember(l,"MonsterType",get_MonsterType,set_MonsterType,true);
		addMember(l,"MonsterId",get_MonsterId,set_MonsterId,true);
		addMember(l,"createDelayTime",get_createDelayTime,set_createDelayTime,true);
		addMember(l,"PathId",get_PathId,set_PathId,true);
		addMember(l,"monsterObj",get_monsterObj,set_monsterObj,true);
		addMember(l,"hpObj",get_hpObj,set_hpObj,true);
		addMember(l,"parentTr",get_parentTr,set_parentTr,true);
		addMember(l,"model_z",get_model_z,set_model_z,true);
		addMember(l,"model_c",get_model_c,set_model_c,true);
		addMember(l,"nowIndex",get_nowIndex,set_nowIndex,true);
		addMember(l,"toPosition",get_toPosition,set_toPosition,true);
		addMember(l,"forward",get_forward,set_forward,true);
		addMember(l,"speed",get_speed,set_speed,true);
		addMember(l,"status",get_status,set_status,true);
		addMember(l,"type",get_type,set_type,true);
		addMember(l,"delayDestroy",get_delayDestroy,set_delayDestroy,true);
		addMember(l,"pList",get_pList,set_pList,true);
		addMember(l,"passDis",get_passDis,set_passDis,true);
		addMember(l,"PlayAnimationName",get_PlayAnimationName,set_PlayAnimationName,true);
		addMember(l,"sizeX",get_sizeX,set_sizeX,true);
		addMember(l,"sizeY",get_sizeY,set_sizeY,true);
		addMember(l,"bFreeze",get_bFreeze,set_bFreeze,true);
		addMember(l,"centerPos1",get_centerPos1,set_centerPos1,true);
		addMember(l,"centerPos2",get_centerPos2,set_centerPos2,true);
		addMember(l,"attackedRange",get_attackedRange,set_attackedRange,true);
		// The final `false` marks these four dictionaries as static members, which fits wrappers
		// that never call `checkSelf`.
		addMember(l,"originalMat_z",get_originalMat_z,set_originalMat_z,false);
		addMember(l,"originalMat_c",get_originalMat_c,set_originalMat_c,false);
		addMember(l,"colorMat_z",get_colorMat_z,set_colorMat_z,false);
		addMember(l,"colorMat_c",get_colorMat_c,set_colorMat_c,false);
		// Created last so that every member above is already in place. It also links `constructor`
		// to the "MonsterComponent" type, so that scripts can create new instances.
		createTypeMetatable(l,constructor, typeof(MonsterComponent));
	}
}
