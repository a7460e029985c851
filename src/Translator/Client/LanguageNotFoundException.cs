/*
 * Exception TranslatorLoader throws when neither the requested nor the fallback language asset
 * loads.
 */
using System;

namespace Translator.Client
{    
    public class LanguageNotFoundException : Exception
    {
        public LanguageNotFoundException(string message) : base(message) {}
    }
}
