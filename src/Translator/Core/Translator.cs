/*
 * Translation contract: plain lookup, positional or named replacements and a singular-or-plural
 * choice by a count, plus an OnKeyNotFound event that passes a string.
 */
using Collections.Map;
using System;

namespace Translator.Core
{
    public interface Translator
    {
        event Action<string> OnKeyNotFound;
        string Translate(string key);
        string TranslateByPosition(string key, params object[] replacements);
        string TranslateByName(string key, Map<string, object> replacements);
        string TranslateByName(string key, MixedParams mixedParams);
        string TranslateSingularOrPlural(string key, int value);
    }
}
