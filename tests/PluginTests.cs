/*
 * Drives AcolyteBody through Sacrifice hits, Echo activation, the end of the form and
 * SacrificeIdle ticks, and checks the Convictions, the four cooldowns and the localized
 * descriptions. The tests share static state: the plug-in is loaded once for the class, and the
 * config entry, the current language and NetworkServer.active are all static. So each test sets
 * what it depends on: the constructor sets the count, and each AcolyteBody turns the server flag
 * back on.
 */
using AcolyteBetterEcho;
using EntityStates.Acolyte.Backpack;
using RoR2;
using RoR2.Skills;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class PluginTests
{
    /// <summary>
    /// Strings that are never set come back as the token itself, so a bare token stands for the
    /// game's unmodified text.
    /// </summary>
    private const string EchoDescription = "ACOLYTE_SPECIAL_ALT_TRANSFORM_DESCRIPTION";
    private const string SacrificeDescription = "ACOLYTE_SPECIAL_DESCRIPTION";

    // The game loads the plug-in once per process; here with no config file, so Enabled is true.
    static PluginTests()
    {
        // A static constructor runs once, so the plug-in is added a single time however many tests
        // run.
        new GameObject().AddComponent<AcolyteBetterEchoPlugin>();
    }

    public PluginTests()
    {
        // xUnit makes a new instance for each test, so every test starts from 3 even after another
        // test changes the static entry.
        AcolyteBetterEchoPlugin.EchoSacrificeConvictions.Value = 3;
    }

    private static string Text(string token)
    {
        return Language.currentLanguage.GetLocalizedStringByToken(token);
    }

    [Fact]
    public void SacrificeHitGrantsTheConfiguredConvictionsReadAtEachHit()
    {
        var body = new AcolyteBody();
        body.Hit();
        Assert.Equal(3, body.controller.souls);

        AcolyteBetterEchoPlugin.EchoSacrificeConvictions.Value = 5;
        body.Hit();
        // The new value is used on the next hit: 3 from the first hit plus 5 from the second gives
        // 8.
        Assert.Equal(8, body.controller.souls);
    }

    [Fact]
    public void EchoActivationResetsThreeSkillsAndTheSpecialOnceBackOnItsBaseSkillAfterTheForm()
    {
        var body = new AcolyteBody();
        body.Activate();
        // Primary, secondary and utility reset to 0, while the special, which now holds the
        // transform skill, keeps its 8.
        Assert.Equal(new[] { 0f, 0f, 0f, 8f }, Cooldowns(body));

        body.Tick();
        // While the special still holds the transform skill, a tick leaves its cooldown alone.
        Assert.Equal(8, body.skills.special.cooldownRemaining);

        body.EndForm();
        body.Tick();
        // Once EndForm puts the base skill back, the next tick resets the special.
        Assert.Equal(0, body.skills.special.cooldownRemaining);
    }

    [Fact]
    public void ConvictionsEarnedInTheFormAreGrantedWhenItEnds()
    {
        var body = new AcolyteBody();
        body.Activate();
        body.Hit();
        body.controller.AddSouls(1);
        // Inside the form, the hit's 3 and the kill's 1 are held back, so the count stays at 0.
        Assert.Equal(0, body.controller.souls);

        body.EndForm();
        // The 3 + 1 held back during the form are granted together: 4.
        Assert.Equal(4, body.controller.souls);
    }

    [Fact]
    public void DescriptionsGetTheAdditionsInTheCurrentLanguageAgainAfterASwitch()
    {
        Language.SetCurrentLanguage("en");
        Assert.EndsWith(" Convictions earned during the Litany are <style=cIsUtility>stored</style> and granted when it ends.", Text(EchoDescription));
        Assert.Equal(SacrificeDescription + " With Anima Echo, gain <style=cIsDamage>3</style> Convictions instead.", Text(SacrificeDescription));

        Language.SetCurrentLanguage("IT");
        // The upper-case name still finds the Italian text, because language keys match whatever
        // their case.
        Assert.Equal(SacrificeDescription + " Con l'Eco dell'Anima, ottieni invece <style=cIsDamage>3</style> Convinzioni.", Text(SacrificeDescription));
    }

    [Fact]
    public void EchoNotSelectedLeavesTheGameAlone()
    {
        var noSlot = new AcolyteBody();
        noSlot.controller.transformSkillSlot = null;
        noSlot.Hit();
        // Without a transform slot, the hit gives the game's own 2 rather than the configured 3.
        Assert.Equal(2, noSlot.controller.souls);

        var other = new AcolyteBody();
        other.controller.transformSkillSlot.skillDef = new SkillDef { skillNameToken = "ACOLYTE_SPECIAL_TRANSFORM_NAME" };
        other.Hit();
        other.Activate();
        other.Hit();
        Assert.Equal(4, other.controller.souls);
        // With a different transform skill, two hits give 2 + 2 = 4, nothing is held back, and no
        // cooldown resets.
        Assert.Equal(new[] { 8f, 8f, 8f, 8f }, Cooldowns(other));
    }

    [Fact]
    public void ResetsNeedAuthorityAndThePendingSpecialResetIsDropped()
    {
        var noAuthority = new AcolyteBody();
        noAuthority.gameObject.GetComponent<NetworkIdentity>().hasAuthority = false;
        noAuthority.Activate();
        // Without authority, activation resets none of the four cooldowns.
        Assert.Equal(new[] { 8f, 8f, 8f, 8f }, Cooldowns(noAuthority));

        var thirdSkill = new AcolyteBody();
        thirdSkill.Activate();
        thirdSkill.skills.special.skillDef = new SkillDef();
        thirdSkill.Tick();
        thirdSkill.skills.special.skillDef = thirdSkill.skills.special.baseSkill;
        thirdSkill.Tick();
        // Moving the special to any other skill before a tick drops the pending reset, so coming
        // back to the base skill later leaves the 8.
        Assert.Equal(8, thirdSkill.skills.special.cooldownRemaining);
    }

    [Fact]
    public void BankIsServerOnlyLostOnDeathAndClearedByANewBackpackState()
    {
        var client = new AcolyteBody();
        // The constructor has just set the server flag to true, so it is turned off only after the
        // body exists. The next AcolyteBody turns it back on.
        NetworkServer.active = false;
        client.Activate();
        client.Hit();
        // On a client the hit's 3 is granted at once instead of being held back.
        Assert.Equal(3, client.controller.souls);

        var dead = new AcolyteBody();
        dead.Activate();
        dead.Hit();
        dead.controller.characterBody.healthComponent.alive = false;
        dead.EndForm();
        // The body dies before the form ends, so the 3 held back is lost and nothing is granted.
        Assert.Equal(0, dead.controller.souls);

        var cleared = new AcolyteBody();
        cleared.Activate();
        cleared.Hit();
        // Entering a new backpack state during the form discards the Convictions already held
        // back.
        new BaseBackpackState { outer = cleared.gameObject.GetComponent<EntityStateMachine>() }.OnEnter();
        cleared.EndForm();
        Assert.Equal(0, cleared.controller.souls);
    }

    [Fact]
    public void DescriptionRules()
    {
        // A language missing from the table keeps the plain text.
        Language.SetCurrentLanguage("xx");
        // A language with no entry in the plug-in's table gets no additions, so the token comes
        // back unchanged.
        Assert.Equal(EchoDescription, Text(EchoDescription));

        // Keys match whatever their case; switching away and back appends once.
        Language.SetCurrentLanguage("fr");
        var french = Text(SacrificeDescription);
        Assert.Contains("confère <style=cIsDamage>3</style> Convictions", french);
        Language.SetCurrentLanguage("xx");
        Language.SetCurrentLanguage("fr");
        // Switching away and back gives the identical string, so the addition is not appended a
        // second time.
        Assert.Equal(french, Text(SacrificeDescription));

        // At 2 the Sacrifice text is the game's own.
        AcolyteBetterEchoPlugin.EchoSacrificeConvictions.Value = 2;
        Language.SetCurrentLanguage("de");
        // 2 is what a hit gives without the plug-in, so there is nothing to add to the Sacrifice
        // text.
        Assert.Equal(SacrificeDescription, Text(SacrificeDescription));

        // A new count is appended after the old one, in the Russian plural form it takes.
        foreach (var (count, word) in new[] { (1, "заряд"), (3, "заряда"), (6, "зарядов") })
        {
            AcolyteBetterEchoPlugin.EchoSacrificeConvictions.Value = count;
            Language.SetCurrentLanguage("xx");
            Language.SetCurrentLanguage("ru");
            Assert.EndsWith("<style=cIsDamage>" + count + "</style> " + word + " убеждения.", Text(SacrificeDescription));
        }
    }

    /// <summary>
    /// The order is primary, secondary, utility, special, the same order Print uses.
    /// </summary>
    private static float[] Cooldowns(AcolyteBody body)
    {
        return new[]
        {
            body.skills.primary.cooldownRemaining, body.skills.secondary.cooldownRemaining,
            body.skills.utility.cooldownRemaining, body.skills.special.cooldownRemaining,
        };
    }
}
