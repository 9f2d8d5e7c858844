// Stand-in for the game's entity states that the plug-in hooks. The host enters, ticks and exits
// them on a body's state machine; each hooked method runs its body through its hook event.
using RoR2;

namespace EntityStates
{
    public class EntityState
    {
        public EntityStateMachine outer;

        public virtual void OnEnter()
        {
        }

        public virtual void FixedUpdate()
        {
        }

        public virtual void OnExit()
        {
        }
    }
}

namespace EntityStates.Acolyte.Weapon
{
    public class Sacrifice : EntityState
    {
        // The Convictions a hit grants.
        public int soulValue = 2;

        public override void OnEnter()
        {
            On.EntityStates.Acolyte.Weapon.Sacrifice.WrapOnEnter(
                self => self.outer.GetComponent<AcolyteFormController>().AddSouls(self.soulValue))(this);
        }
    }
}

namespace EntityStates.Acolyte.Sacrifice
{
    public class SacrificeIdle : EntityState
    {
        public AcolyteFormController controller
        {
            get { return outer.GetComponent<AcolyteFormController>(); }
        }

        public override void FixedUpdate()
        {
            On.EntityStates.Acolyte.Sacrifice.SacrificeIdle.WrapFixedUpdate(self => { })(this);
        }
    }
}

namespace EntityStates.Acolyte.Backpack
{
    public class BaseBackpackState : EntityState
    {
        public override void OnEnter()
        {
            On.EntityStates.Acolyte.Backpack.BaseBackpackState.WrapOnEnter(self => { })(this);
        }

        // Leaving the backpack state ends the form.
        public override void OnExit()
        {
            On.EntityStates.Acolyte.Backpack.BaseBackpackState.WrapOnExit(self =>
            {
                var controller = self.outer.GetComponent<AcolyteFormController>();
                if (controller)
                {
                    controller.isEchoForm = false;
                }
            })(this);
        }
    }

    public class BackpackActivate : BaseBackpackState
    {
    }
}
