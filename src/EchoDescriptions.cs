/*
 * Adds translated sentences to the Anima Echo and Sacrifice skill descriptions for the current
 * game language. Init subscribes Apply to language changes and also runs it once. Apply looks up
 * the current language name in the additions table and passes each sentence to Append. Append
 * writes the sentence onto the live localized string unless that string already ends with it. The
 * Sacrifice sentence is added only when the configured count is not 2, with the count formatted in
 * and, for Russian, a noun form chosen by RussianChargeWord.
 */
using System;
using System.Collections.Generic;
using RoR2;

namespace AcolyteBetterEcho
{
    // Appends the added behaviour to the skill descriptions. Languages missing from the
    // table keep the plain description.
    internal static class EchoDescriptions
    {
        private const string EchoDescriptionToken = "ACOLYTE_SPECIAL_ALT_TRANSFORM_DESCRIPTION";
        private const string SacrificeDescriptionToken = "ACOLYTE_SPECIAL_DESCRIPTION";

        /// <summary>
        /// echo is appended exactly as written. sacrifice is a composite format string where {0}
        /// receives the count and {1} receives the Russian noun form. Entries without {1} simply
        /// ignore that argument.
        /// </summary>
        private struct Additions
        {
            public string echo;
            public string sacrifice;
        }

        // Language keys, case-insensitively.
        private static readonly Dictionary<string, Additions> additions = new Dictionary<string, Additions>(
            StringComparer.OrdinalIgnoreCase)
        {
            ["en"] = new Additions
            {
                echo = " Activating it <style=cIsUtility>resets all skill cooldowns</style>. Convictions earned during the Litany are <style=cIsUtility>stored</style> and granted when it ends.",
                sacrifice = " With Anima Echo, gain <style=cIsDamage>{0}</style> Convictions instead.",
            },
            ["FR"] = new Additions
            {
                echo = " L'activation <style=cIsUtility>réinitialise le temps de recharge de toutes vos compétences</style>. Les Convictions obtenues pendant la Litanie sont <style=cIsUtility>conservées</style> et accordées à la fin de celle-ci.",
                sacrifice = " Avec l'Écho d'anima, confère <style=cIsDamage>{0}</style> Convictions à la place.",
            },
            ["IT"] = new Additions
            {
                echo = " L'attivazione <style=cIsUtility>azzera la ricarica di tutte le tue abilità</style>. Le Convinzioni ottenute durante la Litania vengono <style=cIsUtility>conservate</style> e conferite al suo termine.",
                sacrifice = " Con l'Eco dell'Anima, ottieni invece <style=cIsDamage>{0}</style> Convinzioni.",
            },
            ["RU"] = new Additions
            {
                echo = " При активации <style=cIsUtility>сбрасывает время восстановления всех навыков</style>. Заряды убеждения, полученные во время Литании, <style=cIsUtility>накапливаются</style> и начисляются после её окончания.",
                sacrifice = " С Эхом Анимы даёт <style=cIsDamage>{0}</style> {1} убеждения.",
            },
            ["de"] = new Additions
            {
                echo = " Beim Aktivieren werden <style=cIsUtility>die Abklingzeiten aller deiner Fähigkeiten zurückgesetzt</style>. Während der Litanei erhaltene Überzeugungen werden <style=cIsUtility>gespeichert</style> und nach ihrem Ende gewährt.",
                sacrifice = " Mit Anima-Echo erhältst du stattdessen <style=cIsDamage>{0}</style> Überzeugungen.",
            },
            ["es-ES"] = new Additions
            {
                echo = " Al activarlo, <style=cIsUtility>se reinician los tiempos de reutilización de todas tus habilidades</style>. Las convicciones obtenidas durante la Letanía se <style=cIsUtility>acumulan</style> y se otorgan al terminar.",
                sacrifice = " Con Eco de almas, obtiene <style=cIsDamage>{0}</style> convicciones en su lugar.",
            },
            ["es-419"] = new Additions
            {
                echo = " Al activarlo, <style=cIsUtility>se reinician los tiempos de reutilización de todas tus habilidades</style>. Las convicciones obtenidas durante la Letanía se <style=cIsUtility>acumulan</style> y se otorgan al terminar.",
                sacrifice = " Con Eco de almas, obtiene <style=cIsDamage>{0}</style> convicciones en su lugar.",
            },
            ["pt-BR"] = new Additions
            {
                echo = " Ao ativar, <style=cIsUtility>reinicia a recarga de todas as suas habilidades</style>. Convicções obtidas durante a Litania são <style=cIsUtility>armazenadas</style> e concedidas quando ela termina.",
                sacrifice = " Com Eco de Anima, ganha <style=cIsDamage>{0}</style> Convicções em vez disso.",
            },
            ["tr"] = new Additions
            {
                echo = " Etkinleştirildiğinde <style=cIsUtility>tüm yeteneklerinin bekleme sürelerini sıfırlar</style>. Ayin sırasında kazanılan İnançlar <style=cIsUtility>saklanır</style> ve Ayin sona erdiğinde verilir.",
                sacrifice = " Anima Yankısı seçiliyken bunun yerine <style=cIsDamage>{0}</style> İnanç kazanırsın.",
            },
            ["ja"] = new Additions
            {
                echo = "発動すると<style=cIsUtility>すべてのスキルのクールダウンがリセットされる</style>。リタニー中に獲得したコンヴィクションは<style=cIsUtility>蓄積され</style>、リタニー終了時に付与される。",
                sacrifice = "アニマの残響を選択している場合、代わりに<style=cIsDamage>{0}</style> 個のコンヴィクションを獲得する。",
            },
            ["ko"] = new Additions
            {
                echo = " 발동 시 <style=cIsUtility>모든 스킬의 재사용 대기시간이 초기화</style>됩니다. 호칭기도 중에 얻은 신념은 <style=cIsUtility>저장</style>되었다가 호칭기도가 끝나면 지급됩니다.",
                sacrifice = " 생령의 메아리 선택 시 대신 신념 <style=cIsDamage>{0}</style>중첩을 얻습니다.",
            },
            ["zh-CN"] = new Additions
            {
                echo = "发动时<style=cIsUtility>重置所有技能的冷却时间</style>。诵祷期间获得的信念会被<style=cIsUtility>储存</style>，并在诵祷结束后获得。",
                sacrifice = "选择灵魂回响时，改为获得<style=cIsDamage>{0}</style>层信念。",
            },
        };

        internal static void Init()
        {
            // Subscribing before the first call means a language selected later in the session
            // also gets its additions through Apply.
            Language.onCurrentLanguageChanged += Apply;
            Apply();
        }

        // The guard in Append keeps repeated calls idempotent.
        private static void Apply()
        {
            var language = Language.currentLanguage;
            // A missing language object or a name that is not a key in the table leaves every
            // description unchanged.
            if (language == null || !additions.TryGetValue(Language.currentLanguageName ?? "", out var entry))
            {
                return;
            }

            Append(language, EchoDescriptionToken, entry.echo);

            // The value is read only when Apply runs, so a config change shows up in the text only
            // after a language change or a restart.
            int sacrificeConvictions = AcolyteBetterEchoPlugin.EchoSacrificeConvictions.Value;
            // 2 is the Sacrifice count that the config description gives as the vanilla amount,
            // and the base description already states that count.
            if (sacrificeConvictions != 2)
            {
                // Example: with a count of 3 and Russian selected, {0} becomes 3 and {1} becomes
                // "заряда" from RussianChargeWord.
                Append(
                    language,
                    SacrificeDescriptionToken,
                    string.Format(entry.sacrifice, sacrificeConvictions, RussianChargeWord(sacrificeConvictions)));
            }
        }

        private static void Append(Language language, string token, string addition)
        {
            // Pull the original live value every time instead of caching vanilla text.
            string description = language.GetLocalizedStringByToken(token);
            // The ordinal EndsWith check makes a second Apply with the same addition a no-op
            // instead of appending the text twice.
            if (!description.EndsWith(addition, StringComparison.Ordinal))
            {
                language.SetStringByToken(token, description + addition);
            }
        }

        // The one language that needs a form the format string cannot carry.
        private static string RussianChargeWord(int count)
        {
            // The noun form depends on the last two digits first and then on the last digit, so
            // both are computed up front.
            int lastTwoDigits = count % 100;
            int lastDigit = count % 10;

            // Counts ending in 11 to 14 take this form whatever their last digit is, so 11 returns
            // "зарядов" and not the form for 1.
            if (lastTwoDigits >= 11 && lastTwoDigits <= 14)
            {
                return "зарядов";
            }
            // Example: 1 and 21 reach this branch and return "заряд".
            if (lastDigit == 1)
            {
                return "заряд";
            }
            // Example: 2, 3, 4 and 22 return "заряда".
            if (lastDigit >= 2 && lastDigit <= 4)
            {
                return "заряда";
            }
            // Every other count lands here: last digit 0 or 5 to 9, which covers 5, 6 and 7 from
            // the config range.
            return "зарядов";
        }
    }
}
