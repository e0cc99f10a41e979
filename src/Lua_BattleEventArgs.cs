/*
 * Exposes BattleEventArgs to Lua through SLua: each static wrapper receives the Lua state pointer,
 * reads the target object from stack slot 1 and any argument from slot 2, forwards to the matching
 * C# member and pushes the outcome back onto the stack. Every wrapper pushes true first as a
 * success flag, so getters and value-returning methods report two results while setters and void
 * methods report one. Exceptions are caught inside each wrapper and handed to error, whose return
 * value becomes the result count. reg must run against a Lua state to build the type table that
 * binds these wrappers to the names scripts use.
 */
using System;
using LuaInterface;
using SLua;
using Object = System.Object;
/// <summary>
/// Holds no state of its own: all data lives in the BattleEventArgs instance taken from the Lua
/// stack, and the LuaObject base supplies checkSelf, checkType, checkEnum, checkArray, pushValue,
/// pushEnum and error.
/// </summary>
public class Lua_BattleEventArgs : LuaObject {
	/// <summary>
	/// The MonoPInvokeCallback attribute lets these static methods be handed to native Lua code as
	/// LuaCSFunction callbacks, which Mono needs on ahead-of-time compiled platforms where managed
	/// delegates cannot be generated at run time.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int Init(IntPtr l) {
		try {
			// Slot 1 is the receiver because a Lua method call with colon syntax passes the object
			// first; if slot 1 holds some other type, the explicit cast throws and control goes to
			// the catch.
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			BattleEventArgs arg0;
			// The argument is read as another BattleEventArgs from slot 2; what Init does with it
			// is decided by BattleEventArgs itself.
			checkType(l,2,out arg0);
			self.Init(arg0);
			// The count returned must match the number of values pushed; Init returns nothing, so
			// only the success flag goes back and the method reports 1.
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			// error turns the caught exception into a Lua-side error report, and its return value
			// is passed straight back as this callback's result count.
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int GetUsing(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			// ret keeps the static type of GetUsing's return, which selects the pushValue overload
			// used to convert it for Lua.
			var ret=self.GetUsing();
			pushValue(l,true);
			pushValue(l,ret);
			// Two results: the success flag first, then the value, so a Lua caller reading one
			// result would only see the flag.
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int SetUsing(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			bool arg0;
			// The new value is read as a bool from slot 2, just after the receiver.
			checkType(l,2,out arg0);
			self.SetUsing(arg0);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int GetID(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			// Same two-result shape as GetUsing: flag, then whatever GetID returns, converted by
			// the pushValue overload matching its type.
			var ret=self.GetID();
			pushValue(l,true);
			pushValue(l,ret);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int SetID(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			uint arg0;
			// Read as a uint, matching the parameter type of SetID.
			checkType(l,2,out arg0);
			self.SetID(arg0);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int GetOne_s(IntPtr l) {
		try {
			// No checkSelf here: the method is static, so nothing is read from the stack and slot
			// 1 is not treated as a receiver; the _s suffix marks it as static when reg registers
			// it.
			var ret=BattleEventArgs.GetOne();
			pushValue(l,true);
			// The object GetOne returns is handed to Lua as is, and the caller reaches its fields
			// through the get_ and set_ wrappers below.
			pushValue(l,ret);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int Clear_s(IntPtr l) {
		try {
			// Static like GetOne_s and returns only the flag; any effect on instances already held
			// by Lua scripts is decided by BattleEventArgs.Clear.
			BattleEventArgs.Clear();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_bData1(IntPtr l) {
		try {
			// Field getters all follow one pattern: check the receiver, push the flag, push the
			// field, report 2. The bData, iData, uData, fData and sData groups below differ only
			// in which field is read.
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.bData1);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_bData1(IntPtr l) {
		try {
			// Field setters read the assigned value from slot 2 with the checkType overload for
			// the field's type, store it and report only the flag.
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			bool v;
			checkType(l,2,out v);
			self.bData1=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_bData2(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.bData2);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_bData2(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			bool v;
			checkType(l,2,out v);
			self.bData2=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_bData3(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.bData3);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_bData3(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			bool v;
			checkType(l,2,out v);
			self.bData3=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_bData4(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.bData4);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_bData4(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			bool v;
			checkType(l,2,out v);
			self.bData4=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_iData1(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.iData1);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_iData1(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			int v;
			// The int overload of checkType converts the Lua number in slot 2 before it is stored.
			checkType(l,2,out v);
			self.iData1=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_iData2(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.iData2);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_iData2(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			int v;
			checkType(l,2,out v);
			self.iData2=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_iData3(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.iData3);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_iData3(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			int v;
			checkType(l,2,out v);
			self.iData3=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_iData4(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.iData4);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_iData4(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			int v;
			checkType(l,2,out v);
			self.iData4=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_uData1(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.uData1);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_uData1(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			uint v;
			// uData fields use the uint overload, so the value is converted to an unsigned 32-bit
			// integer.
			checkType(l,2,out v);
			self.uData1=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_uData2(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.uData2);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_uData2(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			uint v;
			checkType(l,2,out v);
			self.uData2=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_fData1(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.fData1);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_fData1(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			float v;
			// fData fields use the float overload of checkType.
			checkType(l,2,out v);
			self.fData1=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_fData2(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.fData2);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_fData2(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			float v;
			checkType(l,2,out v);
			self.fData2=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_fData3(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.fData3);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_fData3(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			float v;
			checkType(l,2,out v);
			self.fData3=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_fData4(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.fData4);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_fData4(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			float v;
			checkType(l,2,out v);
			self.fData4=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_sData1(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.sData1);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_sData1(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			string v;
			// sData fields take strings; a string is immutable, so storing the reference shares
			// nothing that either side can change.
			checkType(l,2,out v);
			self.sData1=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_sData2(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.sData2);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_sData2(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			string v;
			checkType(l,2,out v);
			self.sData2=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_sData3(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.sData3);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_sData3(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			string v;
			checkType(l,2,out v);
			self.sData3=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_sData4(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.sData4);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_sData4(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			string v;
			checkType(l,2,out v);
			self.sData4=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_pos1(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			pushValue(l,true);
			// pos1 is a Vector3 struct and is passed to pushValue by value, so whatever Lua does
			// with the pushed value never alters the field directly.
			pushValue(l,self.pos1);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_pos1(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			UnityEngine.Vector3 v;
			checkType(l,2,out v);
			// The assignment replaces the whole struct; changing one component from Lua means
			// reading pos1, changing it and writing it back through this setter.
			self.pos1=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_color1(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			pushValue(l,true);
			// Color is also a struct, so like pos1 the field is handed out as a copy.
			pushValue(l,self.color1);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_color1(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			UnityEngine.Color v;
			checkType(l,2,out v);
			// As with pos1, the whole Color value is replaced at once.
			self.color1=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_tf1(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.tf1);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_tf1(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			UnityEngine.Transform v;
			checkType(l,2,out v);
			// Transform is a reference type, so the field and the Lua caller end up sharing the
			// same Transform object rather than a copy.
			self.tf1=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_skillDyn(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.skillDyn);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_skillDyn(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			battleServer.skill.SkillDynamicObject v;
			// The namespaced type is read from slot 2 with the checkType overload for that type.
			checkType(l,2,out v);
			self.skillDyn=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_magicDyn(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.magicDyn);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_magicDyn(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			battleServer.skill.SkillDynamicMagicEffectObject v;
			// Same pattern as skillDyn, with the magic-effect type from the same namespace.
			checkType(l,2,out v);
			self.magicDyn=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_playerData(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.playerData);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_playerData(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			battleServer.player.PlayerDataBase v;
			// The player data object is read from slot 2 and stored on the event object.
			checkType(l,2,out v);
			self.playerData=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_skillStage(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			pushValue(l,true);
			// The enum goes over as its int value through pushEnum, so Lua sees a number rather
			// than a member name.
			pushEnum(l,(int)self.skillStage);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_skillStage(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			battleBaseDefine.ESkillStage v;
			// Counterpart to pushEnum: checkEnum reads the value from slot 2 as an ESkillStage, so
			// Lua scripts pass the numeric value.
			checkEnum(l,2,out v);
			self.skillStage=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_iArray(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			pushValue(l,true);
			// The int[] field is pushed through the pushValue overload for arrays, so Lua gets the
			// whole array.
			pushValue(l,self.iArray);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_iArray(IntPtr l) {
		try {
			BattleEventArgs self=(BattleEventArgs)checkSelf(l);
			int[] v;
			// The value is an int array, so checkArray reads slot 2 in place of checkType.
			checkArray(l,2,out v);
			self.iArray=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	/// <summary>
	/// Must run for a Lua state before any script there uses BattleEventArgs. getTypeTable leaves
	/// the table that the following addMember calls fill, and createTypeMetatable completes it, so
	/// that order must be kept.
	/// </summary>
	static public void reg(IntPtr l) {
		getTypeTable(l,"BattleEventArgs");
		// Method wrappers are registered from the delegate alone and take their Lua-visible name
		// from the wrapper method; the _s suffix on GetOne_s and Clear_s marks them as static.
		addMember(l,Init);
		addMember(l,GetUsing);
		addMember(l,SetUsing);
		addMember(l,GetID);
		addMember(l,SetID);
		addMember(l,GetOne_s);
		addMember(l,Clear_s);
		// Each field entry pairs a getter and setter under the given name, and the final true
		// marks it as an instance member, read on an object rather than on the type.
		addMember(l,"bData1",get_bData1,set_bData1,true);
		addMember(l,"bData2",get_bData2,set_bData2,true);
		addMember(l,"bData3",get_bData3,set_bData3,true);
		addMember(l,"bData4",get_bData4,set_bData4,true);
		addMember(l,"iData1",get_iData1,set_iData1,true);
		addMember(l,"iData2",get_iData2,set_iData2,true);
		addMember(l,"iData3",get_iData3,set_iData3,true);
		addMember(l,"iData4",get_iData4,set_iData4,true);
		addMember(l,"uData1",get_uData1,set_uData1,true);
		addMember(l,"uData2",get_uData2,set_uData2,true);
		addMember(l,"fData1",get_fData1,set_fData1,true);
		addMember(l,"fData2",get_fData2,set_fData2,true);
		addMember(l,"fData3",get_fData3,set_fData3,true);
		addMember(l,"fData4",get_fData4,set_fData4,true);
		addMember(l,"sData1",get_sData1,set_sData1,true);
		addMember(l,"sData2",get_sData2,set_sData2,true);
		addMember(l,"sData3",get_sData3,set_sData3,true);
		addMember(l,"sData4",get_sData4,set_sData4,true);
		addMember(l,"pos1",get_pos1,set_pos1,true);
		addMember(l,"color1",get_color1,set_color1,true);
		addMember(l,"tf1",get_tf1,set_tf1,true);
		addMember(l,"skillDyn",get_skillDyn,set_skillDyn,true);
		addMember(l,"magicDyn",get_magicDyn,set_magicDyn,true);
		addMember(l,"playerData",get_playerData,set_playerData,true);
		// skillStage is the one entry backed by pushEnum and checkEnum, so on the Lua side it
		// behaves as a plain number.
		addMember(l,"skillStage",get_skillStage,set_skillStage,true);
		addMember(l,"iArray",get_iArray,set_iArray,true);
		// null goes where a constructor wrapper would be, so this registration gives Lua no
		// constructor; among these wrappers, GetOne_s is the only one that returns a new reference
		// without taking one from the stack.
		createTypeMetatable(l,null, typeof(BattleEventArgs));
	}
}
