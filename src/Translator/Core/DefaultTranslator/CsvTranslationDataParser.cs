/*
 * Parses semicolon-separated key;value lines from several language texts into one map, with keys
 * upper-cased to match Translate's lookup.
 */
using Collections.Map;
using System.IO;
using System.Linq;

namespace Translator.Core.DefaultTranslator
{
    internal class CsvTranslationDataParser : TranslationDataParser
    {

        private const char Splitter = ';';

        public Map<string, string> Parse(params string[] languagesData)
        {
            // Reversing means that for Parse(a, b), b's lines are read first, so a key present in
            // both ends up with a's value.
            string joinedData = string.Join("\n", languagesData.Reverse().ToArray());
            Map<string, string> parsedData = Map.Empty<string, string>();
            using (StringReader reader = new StringReader(joinedData))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if(string.IsNullOrEmpty(line))
                        continue;
                    // A line without ';' has no index 1 and throws; text after a second ';' is
                    // dropped.
                    string[] keyValuePair = line.Split(Splitter);
					string key = keyValuePair[0].ToUpper();
					parsedData[key] = keyValuePair[1];
                }
            }
            return parsedData;
        }

    }
}
