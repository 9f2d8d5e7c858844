// Stand-in for the hook events generated from the game's assembly. A handler added to an event
// wraps the method: its orig runs the next handler in, and the innermost orig the method's body.
using System;

namespace On
{
    /// <summary>
    /// Handlers act only where a Wrap method is called around a body, while HookGen events detour
    /// the game method as soon as they are added.
    /// </summary>
    internal static class HookChain
    {
        // The last handler added runs first.
        internal static TOrig Wrap<THook, TOrig>(THook hooks, TOrig body, Func<THook, TOrig, TOrig> link)
            where THook : Delegate
        {
            foreach (var hook in hooks?.GetInvocationList() ?? Array.Empty<Delegate>())
            {
                body = link((THook)hook, body);
            }
            return body;
        }
    }
}

namespace On.EntityStates.Acolyte.Weapon
{
    public static class Sacrifice
    {
        public delegate void orig_OnEnter(global::EntityStates.Acolyte.Weapon.Sacrifice self);
        public delegate void hook_OnEnter(orig_OnEnter orig, global::EntityStates.Acolyte.Weapon.Sacrifice self);
        public static event hook_OnEnter OnEnter;

        internal static orig_OnEnter WrapOnEnter(orig_OnEnter body)
        {
            return HookChain.Wrap(OnEnter, body, (hook, next) => self => hook(next, self));
        }
    }
}

namespace On.EntityStates.Acolyte.Sacrifice
{
    public static class SacrificeIdle
    {
        public delegate void orig_FixedUpdate(global::EntityStates.Acolyte.Sacrifice.SacrificeIdle self);
        public delegate void hook_FixedUpdate(orig_FixedUpdate orig, global::EntityStates.Acolyte.Sacrifice.SacrificeIdle self);
        public static event hook_FixedUpdate FixedUpdate;

        internal static orig_FixedUpdate WrapFixedUpdate(orig_FixedUpdate body)
        {
            return HookChain.Wrap(FixedUpdate, body, (hook, next) => self => hook(next, self));
        }
    }
}

namespace On.EntityStates.Acolyte.Backpack
{
    public static class BaseBackpackState
    {
        public delegate void orig_OnEnter(global::EntityStates.Acolyte.Backpack.BaseBackpackState self);
        public delegate void hook_OnEnter(orig_OnEnter orig, global::EntityStates.Acolyte.Backpack.BaseBackpackState self);
        public delegate void orig_OnExit(global::EntityStates.Acolyte.Backpack.BaseBackpackState self);
        public delegate void hook_OnExit(orig_OnExit orig, global::EntityStates.Acolyte.Backpack.BaseBackpackState self);
        public static event hook_OnEnter OnEnter;
        public static event hook_OnExit OnExit;

        internal static orig_OnEnter WrapOnEnter(orig_OnEnter body)
        {
            return HookChain.Wrap(OnEnter, body, (hook, next) => self => hook(next, self));
        }

        internal static orig_OnExit WrapOnExit(orig_OnExit body)
        {
            return HookChain.Wrap(OnExit, body, (hook, next) => self => hook(next, self));
        }
    }
}

namespace On.RoR2
{
    public static class AcolyteFormController
    {
        public delegate void orig_AddSouls(global::RoR2.AcolyteFormController self, int amount);
        public delegate void hook_AddSouls(orig_AddSouls orig, global::RoR2.AcolyteFormController self, int amount);
        public static event hook_AddSouls AddSouls;

        internal static orig_AddSouls WrapAddSouls(orig_AddSouls body)
        {
            return HookChain.Wrap(AddSouls, body, (hook, next) => (self, amount) => hook(next, self, amount));
        }
    }
}
