/*
 * Holds one placeholder's raw text, name, position and whether it refers to a translation key. A
 * Position of InvalidPosition (int.MaxValue) marks a non-positional placeholder and an empty Name
 * marks an unnamed one, so IsNamedParameter is true only for a non-empty name that is not a
 * translation key. KeyName upper-cases Name to match the parser's upper-cased keys.
 */
namespace Translator.Core.DefaultTranslator.ValueParser
{

    internal class Placeholder
    {

        internal const int InvalidPosition = int.MaxValue;

        public Placeholder(string text, string name, int position, bool isTranslationKey)
        {
            IsTranslationKey = isTranslationKey;
            Text = text;
            Name = name;
            Position = position;
        }

        #region Placeholder info Definition
        
        public string Text { get; private set; }

        public string Name { get; private set; }

        public int Position { get; private set; }

        public bool IsTranslationKey { get; private set; }

        public bool IsPositional { get { return !(Position == InvalidPosition); } }

        public bool IsNamedParameter { get { return IsNamed && !IsTranslationKey; } }

        public string KeyName { get { return Name.ToUpper(); } }

        private bool IsNamed { get { return Name.Length > 0; } }

        #endregion
        
    }

}
