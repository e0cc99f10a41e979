-- The 2D battle window's script, as the game's Lua scripts play it: it is handed the window's
-- Battle2DManager, sets the battle up through the bound members, keeps the monsters' hit points
-- and notes what the battle reports in Battle2DWin.events.
Battle2DWin = { events = {}, hp = {} }

local function note(s)
    Battle2DWin.events[#Battle2DWin.events + 1] = s
end

local function onCreate(id, go)
    Battle2DWin.hp[id] = Battle2DWin.startHp
    note("create " .. id)
end

-- kind is 0 at the end of a path, 888 when a looping path starts over.
local function onMoveOver(id, go, kind)
    note("over " .. id .. " " .. kind)
end

local function onFire(heroId, monsterId, forward)
    note("fire " .. heroId .. " -> " .. monsterId)
end

-- Blank art has no "fire" frame event: the held bullet is sent when the attack clip ends.
local function onFireComplete(heroId)
    Battle2DWin.mgr:SetBulletToFly(heroId)
end

local function onHit(heroId, monsterId, go)
    local hp = Battle2DWin.hp[monsterId]
    if hp == nil or hp <= 0 then
        return
    end
    hp = hp - Battle2DWin.damage
    Battle2DWin.hp[monsterId] = hp
    note("hit " .. monsterId .. " hp " .. hp)
    if hp <= 0 then
        Battle2DWin.mgr:PlayMonsterDie(monsterId)
        Battle2DWin.mgr:DestroyMonster(monsterId)
        note("dead " .. monsterId)
    end
end

-- Sets the map (8 x 4 cells, one path with no loop), the callbacks and the speed; gives the map
-- size read back from the manager as MapX * 100 + MapY.
function Battle2DWin:Start(mgr, speed)
    self.mgr = mgr
    self.startHp, self.damage = 30, 10
    mgr.onMonsterCreateCallBack = { "+=", onCreate }
    mgr.onMonsterMoveOverCallBack = onMoveOver
    mgr.onFireCallBack = onFire
    mgr.onFireCompleteCallBack = onFireComplete
    mgr.onBulletMoveComplete = onHit
    mgr:InitMapInfo(8, 4)
    mgr:AddMonsterPath({ 1, 3, 3 }, { 4, 4, 3 }, -1)
    mgr:SetTimeScale(speed)
    mgr._bPause = false
    return mgr.MapX * 100 + mgr.MapY
end

function Battle2DWin:Spawn(parent, id, delay)
    self.mgr:CreateMonster(35025, 7, parent, id, 1, delay, { hp = self.startHp })
end

function Battle2DWin:StopNotingCreates()
    self.mgr.onMonsterCreateCallBack = { "-=", onCreate }
end

-- Called from C# through UIManager.CallLuaFuncParam when a monster shows.
function Battle2DWin:CreateDelayShowMonster(id, monsterType)
    note("show " .. id .. " type " .. monsterType)
end

-- A monster record made in Lua, walked right by hand towards x = 50: gives the status after each
-- step (2 moving, 3 arrived) and the distance walked.
function Battle2DWin:Walk(go)
    local mc = MonsterComponent()
    mc.monsterObj = go
    mc.forward = { x = 1, y = 0, z = 0 }
    mc.toPosition = { x = 50, y = 0, z = 0 }
    mc.status = 2
    mc:SetSpeed(40)
    mc:MoveForward(1)
    local first = mc.status
    mc:MoveForward(0.5)
    return first .. ">" .. mc.status .. " " .. math.floor(mc.passDis)
end
