using System.Runtime.CompilerServices;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;

namespace AcolyteBetterEcho
{
    // Changes to the Anima Echo special:
    //  - a Sacrifice hit grants the configured amount of Convictions instead of 2;
    //  - activating the Echo resets the Primary, Secondary and Utility cooldowns, and the
    //    Special once it has returned to its base skill;
    //  - Convictions earned while in the Echo form are banked and granted when it ends.
    internal static class EchoChanges
    {
        private const string AnimaEchoNameToken = "ACOLYTE_SPECIAL_ALT_TRANSFORM_NAME";

        private class ControllerState
        {
            public int bufferedSouls;
            public bool pendingSpecialReset;
        }

        // Per-controller state; entries vanish with the destroyed controller.
        private static readonly ConditionalWeakTable<AcolyteFormController, ControllerState>
            states = new ConditionalWeakTable<AcolyteFormController, ControllerState>();

        /// <summary>
        /// GetOrCreateValue creates a state with zero souls and no pending reset the first time a
        /// controller is seen.
        /// </summary>
        private static ControllerState GetState(AcolyteFormController controller)
        {
            return states.GetOrCreateValue(controller);
        }

        /// <summary>
        /// Echo is recognised by the name token of the transform slot's skill. A destroyed or
        /// missing controller, slot or skill def gives false.
        /// </summary>
        internal static bool IsEchoSelected(AcolyteFormController controller)
        {
            var skill = controller ? controller.transformSkillSlot : null;
            return skill && skill.skillDef && skill.skillDef.skillNameToken == AnimaEchoNameToken;
        }

        internal static void Init()
        {
            On.EntityStates.Acolyte.Weapon.Sacrifice.OnEnter += Sacrifice_OnEnter;
            On.EntityStates.Acolyte.Sacrifice.SacrificeIdle.FixedUpdate += SacrificeIdle_FixedUpdate;
            On.EntityStates.Acolyte.Backpack.BaseBackpackState.OnEnter += BaseBackpackState_OnEnter;
            On.EntityStates.Acolyte.Backpack.BaseBackpackState.OnExit += BaseBackpackState_OnExit;
            On.RoR2.AcolyteFormController.AddSouls += AcolyteFormController_AddSouls;
        }

        private static void Sacrifice_OnEnter(On.EntityStates.Acolyte.Weapon.Sacrifice.orig_OnEnter orig,
            EntityStates.Acolyte.Weapon.Sacrifice self)
        {
            // soulValue is set before orig runs so the original OnEnter uses the configured
            // amount. Without Echo, the original value is left alone.
            if (IsEchoSelected(self.outer.GetComponent<AcolyteFormController>()))
            {
                self.soulValue = AcolyteBetterEchoPlugin.EchoSacrificeConvictions.Value;
            }

            orig(self);
        }

        // Performs the deferred Special slot reset once the slot is back on its base skill.
        private static void SacrificeIdle_FixedUpdate(
            On.EntityStates.Acolyte.Sacrifice.SacrificeIdle.orig_FixedUpdate orig,
            EntityStates.Acolyte.Sacrifice.SacrificeIdle self)
        {
            // orig runs first so the check below sees the skill the original update left in the
            // Special slot.
            orig(self);

            if (!self.controller)
            {
                return;
            }

            var state = GetState(self.controller);
            if (!state.pendingSpecialReset)
            {
                return;
            }

            var skillLocator = self.outer.GetComponent<SkillLocator>();
            if (!skillLocator || !skillLocator.special)
            {
                // With no Special slot there is nothing to reset, so the flag is cleared rather
                // than retried every tick.
                state.pendingSpecialReset = false;
                return;
            }

            // The reset waits until the slot holds its base skill again. Resetting the transform
            // skill instead would not refresh the base Special.
            if (skillLocator.special.skillDef == skillLocator.special.baseSkill)
            {
                skillLocator.special.Reset();
                state.pendingSpecialReset = false;
                return;
            }

            // The flag stays set only while the slot still holds the transform skill. Any third
            // skill in the slot drops the pending reset.
            if (skillLocator.special.skillDef != self.controller.transformSkillSlot?.skillDef)
            {
                state.pendingSpecialReset = false;
            }
        }

        private static void BaseBackpackState_OnEnter(
            On.EntityStates.Acolyte.Backpack.BaseBackpackState.orig_OnEnter orig,
            EntityStates.Acolyte.Backpack.BaseBackpackState self)
        {
            // The bank is cleared on every backpack state entry, so Convictions left over from an
            // earlier form are never carried in.
            var controller = self.outer.GetComponent<AcolyteFormController>();
            if (controller)
            {
                GetState(controller).bufferedSouls = 0;
            }

            orig(self);

            // Only activation with Echo selected, and only on the side with authority over the
            // body, resets cooldowns. Other backpack states only clear the bank.
            if (!(self is EntityStates.Acolyte.Backpack.BackpackActivate)
                || !IsEchoSelected(controller)
                || !Util.HasEffectiveAuthority(self.outer.gameObject))
            {
                return;
            }

            var skillLocator = self.outer.GetComponent<SkillLocator>();
            ResetSkills(skillLocator);

            // The Special slot is reset later by the Sacrifice state, once it has
            // returned to its base skill.
            GetState(controller).pendingSpecialReset = true;
        }

        /// <summary>
        /// The Special slot is left out here because it is handled by the deferred reset.
        /// </summary>
        private static void ResetSkills(SkillLocator skillLocator)
        {
            if (!skillLocator)
            {
                return;
            }

            if (skillLocator.primary)
            {
                skillLocator.primary.Reset();
            }
            if (skillLocator.secondary)
            {
                skillLocator.secondary.Reset();
            }
            if (skillLocator.utility)
            {
                skillLocator.utility.Reset();
            }
        }

        // After the original OnExit has run, grants the banked Convictions on the server.
        private static void BaseBackpackState_OnExit(
            On.EntityStates.Acolyte.Backpack.BaseBackpackState.orig_OnExit orig,
            EntityStates.Acolyte.Backpack.BaseBackpackState self)
        {
            // orig runs first so the form has ended before the banked Convictions go through
            // AddSouls. While the form is still active, AddSouls would bank them again.
            orig(self);

            var controller = self.outer.GetComponent<AcolyteFormController>();
            if (!controller)
            {
                return;
            }

            // A pending Special reset is kept: the slot returns to its base skill after the form ends.
            var state = GetState(controller);

            // Souls are banked only on the server, so clients have nothing to grant.
            if (!NetworkServer.active)
            {
                return;
            }

            // The bank is zeroed before granting, so a re-entrant AddSouls cannot pay the same
            // Convictions twice.
            int souls = state.bufferedSouls;
            state.bufferedSouls = 0;
            // If the body is dead when the form ends, the banked Convictions are discarded.
            if (souls > 0 && controller.characterBody && controller.characterBody.healthComponent.alive)
            {
                controller.AddSouls(souls);
            }
        }

        // While the Echo form is active, Convictions are banked instead of granted.
        private static void AcolyteFormController_AddSouls(
            On.RoR2.AcolyteFormController.orig_AddSouls orig,
            AcolyteFormController self, int amount)
        {
            // This runs only on the server, while in Echo form with Echo selected. Everything else
            // passes through unchanged.
            if (NetworkServer.active && self.isEchoForm && IsEchoSelected(self))
            {
                // Example: a Sacrifice hit set to 3 plus one kill banks 4, which is granted in one
                // call when the form ends.
                GetState(self).bufferedSouls += amount;
                return;
            }

            orig(self, amount);
        }
    }
}
