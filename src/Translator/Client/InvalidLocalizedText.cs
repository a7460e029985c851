/*
 * Exception thrown by LocalizedText when its GameObject has no Text component.
 */
using System;

namespace Translator.Client
{
    public class InvalidLocalizedText : Exception
    {        
        public InvalidLocalizedText(string message) : base(message) {}
    }
}
