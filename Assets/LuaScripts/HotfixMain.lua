-- The hotfix entry that XLuaManager runs: StartHotfix calls HotfixMain.Start, StopHotfix HotfixMain.Stop.
-- The game ships no hotfixes: both only say they ran.
HotfixMain = {}

function HotfixMain.Start()
    print("HotfixMain.Start")
end

function HotfixMain.Stop()
    print("HotfixMain.Stop")
end

return HotfixMain
