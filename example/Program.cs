// The host's part, as the loader and the game play it: loads the plug-in, switches the language,
// and plays one Anima Echo round on one Acolyte body, printing what it sees.
using System;
using AcolyteBetterEcho;
using EntityStates.Acolyte.Backpack;
using EntityStates.Acolyte.Sacrifice;
using EntityStates.Acolyte.Weapon;
using RoR2;
using RoR2.Skills;
using UnityEngine;
using UnityEngine.Networking;

public static class Program
{
    public static void Main(string[] args)
    {
        // The loader creates the plug-in on a GameObject; its config comes from BepInEx/config.
        new GameObject().AddComponent<AcolyteBetterEchoPlugin>();

        Language.SetCurrentLanguage(args.Length > 0 ? args[0] : "en");
        Console.WriteLine(Language.currentLanguage.GetLocalizedStringByToken("ACOLYTE_SPECIAL_ALT_TRANSFORM_DESCRIPTION"));
        Console.WriteLine(Language.currentLanguage.GetLocalizedStringByToken("ACOLYTE_SPECIAL_DESCRIPTION"));

        var body = new AcolyteBody();
        body.Print("start");
        body.Hit();
        body.Print("Sacrifice hit");
        body.Activate();
        body.Print("Echo activated");
        body.Hit();
        body.controller.AddSouls(1);
        body.Print("Sacrifice hit and kill in the form");
        body.EndForm();
        body.Print("form ended");
        body.Tick();
        body.Print("SacrificeIdle tick");
    }
}

// One Acolyte body on the server, with authority, alive, its four skills on cooldown and Anima
// Echo in the transform slot.
public class AcolyteBody
{
    public readonly GameObject gameObject = new GameObject();
    public readonly SkillLocator skills;
    public readonly AcolyteFormController controller;
    private readonly EntityStateMachine machine;
    private BackpackActivate activation;

    public AcolyteBody()
    {
        NetworkServer.active = true;
        gameObject.AddComponent<NetworkIdentity>().hasAuthority = true;
        machine = gameObject.AddComponent<EntityStateMachine>();
        skills = gameObject.AddComponent<SkillLocator>();
        skills.primary = Slot(new SkillDef());
        skills.secondary = Slot(new SkillDef());
        skills.utility = Slot(new SkillDef());
        skills.special = Slot(new SkillDef());
        controller = gameObject.AddComponent<AcolyteFormController>();
        controller.transformSkillSlot = Slot(new SkillDef { skillNameToken = "ACOLYTE_SPECIAL_ALT_TRANSFORM_NAME" });
        controller.characterBody = gameObject.AddComponent<CharacterBody>();
        controller.characterBody.healthComponent = gameObject.AddComponent<HealthComponent>();
    }

    private GenericSkill Slot(SkillDef skill)
    {
        var slot = gameObject.AddComponent<GenericSkill>();
        slot.skillDef = slot.baseSkill = skill;
        slot.cooldownRemaining = 8;
        return slot;
    }

    public void Hit()
    {
        new Sacrifice { outer = machine }.OnEnter();
    }

    // The form starts, the Special slot takes the transform skill, and the backpack activates.
    public void Activate()
    {
        controller.isEchoForm = true;
        skills.special.skillDef = controller.transformSkillSlot.skillDef;
        activation = new BackpackActivate { outer = machine };
        activation.OnEnter();
    }

    public void Tick()
    {
        new SacrificeIdle { outer = machine }.FixedUpdate();
    }

    // The form ends and the Special slot returns to its base skill.
    public void EndForm()
    {
        activation.OnExit();
        skills.special.skillDef = skills.special.baseSkill;
    }

    public void Print(string step)
    {
        Console.WriteLine(step + ": Convictions " + controller.souls + "; cooldowns " + skills.primary.cooldownRemaining
            + " " + skills.secondary.cooldownRemaining + " " + skills.utility.cooldownRemaining
            + " " + skills.special.cooldownRemaining);
    }
}
