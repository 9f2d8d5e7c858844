// Stand-in for the game's own types that the plug-in touches: the Acolyte's form controller, skill
// slots, body, authority and the language tables. Bodies are plain; the host sets all other state.
using System;
using System.Collections.Generic;
using RoR2.Skills;
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2
{
    public class AcolyteFormController : MonoBehaviour
    {
        public GenericSkill transformSkillSlot;
        public CharacterBody characterBody;
        public bool isEchoForm;
        // The Convictions the body holds.
        public int souls;

        public void AddSouls(int amount)
        {
            On.RoR2.AcolyteFormController.WrapAddSouls((self, added) => self.souls += added)(this, amount);
        }
    }

    public class GenericSkill : MonoBehaviour
    {
        public SkillDef skillDef;
        public SkillDef baseSkill;
        public float cooldownRemaining;

        public void Reset()
        {
            cooldownRemaining = 0;
        }
    }

    public class SkillLocator : MonoBehaviour
    {
        public GenericSkill primary;
        public GenericSkill secondary;
        public GenericSkill utility;
        public GenericSkill special;
    }

    public class CharacterBody : MonoBehaviour
    {
        public HealthComponent healthComponent;
    }

    public class HealthComponent : MonoBehaviour
    {
        public bool alive = true;
    }

    public class EntityStateMachine : MonoBehaviour
    {
    }

    public static class Util
    {
        // Authority is what the object's network identity says.
        public static bool HasEffectiveAuthority(GameObject gameObject)
        {
            var identity = gameObject ? gameObject.GetComponent<NetworkIdentity>() : null;
            return identity && identity.hasAuthority;
        }
    }

    public class Language
    {
        // One instance per language name, each keeping the strings it was given.
        private static readonly Dictionary<string, Language> languages = new Dictionary<string, Language>();

        private readonly Dictionary<string, string> strings = new Dictionary<string, string>();
        private readonly string name;

        private Language(string name)
        {
            this.name = name;
        }

        public static event Action onCurrentLanguageChanged;

        public static Language currentLanguage { get; private set; }

        public static string currentLanguageName
        {
            get { return currentLanguage?.name; }
        }

        public static void SetCurrentLanguage(string name)
        {
            if (!languages.TryGetValue(name, out var language))
            {
                languages[name] = language = new Language(name);
            }
            currentLanguage = language;
            onCurrentLanguageChanged?.Invoke();
        }

        // A token with no string gives the token itself, standing for the game's text.
        public string GetLocalizedStringByToken(string token)
        {
            return strings.TryGetValue(token, out var text) ? text : token;
        }

        public void SetStringByToken(string token, string value)
        {
            strings[token] = value;
        }
    }
}

namespace RoR2.Skills
{
    public class SkillDef : UnityEngine.Object
    {
        public string skillNameToken;
    }
}
