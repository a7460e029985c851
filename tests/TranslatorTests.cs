/*
 * Tests the translator built from raw key;text data. It covers @%n positional slots, named {name}
 * slots, nested {#key} texts, singular and plural keys, and missing keys. It also covers the order
 * of selected, fallback and template texts, language choice through TranslatorProvider, and the
 * localized text components. The constructor resets the engine and sets the language to "en"
 * before each test, and Dispose resets it again, so component and provider tests start alike.
 */
using System;
using System.Collections.Generic;
using Collections.Map;
using TMPro;
using Translator.Client;
using Translator.ClientTextMeshPro;
using Translator.Core;
using Translator.Core.DefaultTranslator;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class TranslatorTests : IDisposable
    {
        /// <summary>
        /// One entry per line, written as key;text. The named entry nests title, whose own {name}
        /// is filled from the same values, and item_plural is the plural form of item.
        /// </summary>
        private const string Data =
            "greet;Hi @%1 and @%2\n" +
            "named;Hi {name}, {#title}\n" +
            "title;Captain {name}\n" +
            "mixed;@%2 meets {name} and @%1\n" +
            "item;@%1 item\n" +
            "item_plural;@%1 items";

        private readonly Translator.Core.Translator translator = TranslatorFactory.Create(Data, "");

        public TranslatorTests()
        {
            EngineHost.Reset();
            TranslatorProvider.ChangeConfiguredLanguage("en");
        }

        public void Dispose() => EngineHost.Reset();

        private static Map<string, object> Named(string key, object value)
        {
            var map = Map.Empty<string, object>();
            map[key] = value;
            return map;
        }

        [Fact]
        public void TranslatesByPositionIgnoringKeyCaseAndKeepsUnfilledPlaceholders()
        {
            // Keys match regardless of case, and a slot left without a value keeps its raw text
            // @%2.
            Assert.Equal("Hi Ann and 3", translator.TranslateByPosition("GREET", "Ann", 3));
            Assert.Equal("Hi Ann and @%2", translator.TranslateByPosition("greet", "Ann"));
        }

        [Fact]
        public void TranslatesByNameWithNestedKeysWhoseTextIsParsedAgain()
        {
            Assert.Equal("Hi Bo, Captain Bo", translator.TranslateByName("named", Named("name", "Bo")));
            // An empty map leaves named slots as written, in the nested text too.
            Assert.Equal("Hi {name}, Captain {name}", translator.TranslateByName("named", Map.Empty<string, object>()));
            // A value holding its own placeholder ends the parsing instead of hanging it.
            var parsing = System.Threading.Tasks.Task.Run(() => translator.TranslateByName("named", Named("name", "{name}")));
            // The call runs on a task with a five-second limit, so a hang fails the test instead
            // of blocking the run.
            Assert.True(parsing.Wait(5000));
            Assert.Equal("Hi {name}, Captain {name}", parsing.Result);
        }

        [Fact]
        public void TranslatesMixedParamsFromTheBuilder()
        {
            var mixed = MixedParamsBuilder.NewInstance().SetNamedValue("name", "Bo").SetPositionalValues("Ann", "Cy").Build();

            // Positional values fill @%1 and @%2 in order with Ann and Cy, while Bo fills {name}.
            Assert.Equal("Cy meets Bo and Ann", translator.TranslateByName("mixed", mixed));
        }

        [Theory]
        [InlineData(1, "1 item")]
        [InlineData(0, "0 items")]
        public void PicksSingularOnlyForOne(int count, string expected)
        {
            // Only a count of exactly 1 picks item; a count of 0 takes item_plural.
            Assert.Equal(expected, translator.TranslateSingularOrPlural("item", count));
        }

        [Fact]
        public void MissingKeyGivesTheKeyAndRaisesKeyNotFound()
        {
            var notFound = new List<string>();
            translator.OnKeyNotFound += notFound.Add;

            // The missing key comes back in upper case, and OnKeyNotFound receives that same text
            // once.
            Assert.Equal("NOPE", translator.Translate("nope"));
            Assert.Equal(new[] { "NOPE" }, notFound);
        }

        [Fact]
        public void SelectedLanguageWinsOverFallbackWhichWinsOverTemplates()
        {
            // k exists in all three layers, f in fallback and templates, and t only in templates,
            // so each lookup shows which layer wins.
            var t = TranslatorFactory.Create("k;selected", "k;fallback\nf;fallback", "k;template\nf;template\nt;template");

            Assert.Equal("selected fallback template", t.Translate("k") + " " + t.Translate("f") + " " + t.Translate("t"));
        }

        [Fact]
        public void UnknownLanguageFallsBackToEnglish()
        {
            TranslatorProvider.ChangeConfiguredLanguage("xx");

            // "xx" has no texts, so the English text for rate_title is returned.
            Assert.Equal("Rate this game", TranslatorProvider.GetTranslator().Translate("rate_title"));
        }

        [Fact]
        public void MissingFallbackLanguageThrows()
        {
            var config = ScriptableObject.CreateInstance<TranslatorConfig>();
            config.FallbackLanguage = "xx";

            // A config whose fallback language cannot be found fails with
            // LanguageNotFoundException once a translator is requested.
            Assert.Throws<LanguageNotFoundException>(() => TranslatorLoader.FromConfig(config).GetTranslatorFor("en"));
        }

        [Fact]
        public void LocalizedTextComponentsWriteTheirTranslations()
        {
            var text = new GameObject("Title", typeof(Text), typeof(LocalizedText));
            text.GetComponent<LocalizedText>().Id = "rate_title";
            var tmp = new GameObject("Later", typeof(TextMeshProUGUI), typeof(LocalizedTextMeshPro));
            tmp.GetComponent<LocalizedTextMeshPro>().Id = "rate_later";
            var parameterized = new GameObject("Share", typeof(Text), typeof(ParameterizedLocalizedText));
            var parameterizedTmp = new GameObject("Level", typeof(TextMeshProUGUI), typeof(ParameterizedLocalizedTextMeshPro));
            // The two plain components get their Ids before this step, so their texts are written
            // during it. The parameterized ones are filled by the explicit refresh calls after it.
            EngineHost.Step();

            parameterized.GetComponent<ParameterizedLocalizedText>().Id = "share_app_high_score";
            parameterized.GetComponent<ParameterizedLocalizedText>().RefreshWith(LocalizedTextBehaviour.MixedParamsBuilder().SetPositionalValues("77").Build());
            parameterizedTmp.GetComponent<ParameterizedLocalizedTextMeshPro>().RefreshByPositionWithKey("level_short");

            Assert.Equal("Rate this game", text.GetComponent<Text>().text);
            Assert.Equal("Later", tmp.GetComponent<TMP_Text>().text);
            Assert.Equal("I scored 77 points! Can you beat my high score?", parameterized.GetComponent<Text>().text);
            Assert.Equal("Lvl", parameterizedTmp.GetComponent<TMP_Text>().text);
        }

        [Fact]
        public void LocalizedTextWithoutTextComponentFailsNamingItsObject()
        {
            var output = new List<string>();
            // Output is redirected so the reported error can be searched. The finally block
            // restores console output even if the step throws.
            EngineHost.Output = output.Add;
            try
            {
                new GameObject("Orphan", typeof(LocalizedText));
                EngineHost.Step();
            }
            finally { EngineHost.Output = Console.WriteLine; }

            // The reported line must name both the error kind and the object, Orphan.
            Assert.Contains(output, line => line.Contains("InvalidLocalizedText") && line.Contains("GameObject: Orphan"));
        }
    }
}
