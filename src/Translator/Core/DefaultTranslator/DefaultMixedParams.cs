/*
 * Wraps the builder's map, where named values and "@%N" positional keys sit together, for
 * TranslateByName to unpack.
 */
using Collections.Map;

namespace Translator.Core.DefaultTranslator
{
    internal class DefaultMixedParams : MixedParams
    {

        private readonly Map<string, object> parameters;

        public DefaultMixedParams(Map<string, object> parameters)
        {
            this.parameters = parameters;
        }

        public Map<string, object> GetParameters()
        {
            return parameters;
        }
    }
}
