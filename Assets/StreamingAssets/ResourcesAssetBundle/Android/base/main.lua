-- The base Lua package (MainLua.LoadBasePkg): the global table "base" with EventRegister, which
-- MainLua calls once the package is loaded. The game registers no Lua events of its own here.
base = {}

function base.EventRegister()
end
