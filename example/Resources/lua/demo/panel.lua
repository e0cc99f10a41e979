-- A panel script, bound by Window:OpenPanel to another luaMonoBehaviour.
local panel = ...

Panel = { script = panel.folder .. "/" .. panel.bindScript }
