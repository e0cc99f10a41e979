-- A window script: luaMonoBehaviour.loadLuaScript runs it with the window's behaviour as its argument.
local win = ...

Window = { name = win.folder .. "/" .. win.bindScript, opened = {} }

-- Effects shown with the window are drawn above it in the order they were added.
function Window:ShowEffects(...)
    for _, fx in ipairs({ ... }) do
        win:AddSortOrderMono(fx)
    end
    win:ResetWinSortingOrder()
end

function Window:HideEffect(fx)
    win:RemoveSortOrderMono(fx)
    win:ResetWinSortingOrder()
end

-- Binds the panel script to another behaviour, from the window's own folder.
function Window:OpenPanel(panel)
    panel.folder = win.folder
    panel.bindScript = "panel"
    panel:loadLuaScript()
end

-- A wrong argument comes back from C# as a Lua error; the message is returned.
function Window:TryShow(fx)
    local ok, err = pcall(win.AddSortOrderMono, win, fx)
    return ok and "shown" or err
end

-- Called from C# through UIManager.CallLuaFuncParam("Window:OnEvent", s, n).
function Window:OnEvent(s, n)
    self.opened[#self.opened + 1] = s .. n
end
