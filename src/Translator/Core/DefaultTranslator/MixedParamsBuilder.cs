using Collections.Map;

namespace Translator.Core.DefaultTranslator
{
    /// <summary>
    /// The <b>MixedParamsBuilder</b> class is a Utility class used to easily create a new <code>MixedParams</code>, allowing to mix values and named parameters.
    /// </summary>
    public class MixedParamsBuilder
    {
        private readonly Map<string, object> map;

        private MixedParamsBuilder()
        {
            this.map = Map.Empty<string, object>();
        }

        public static MixedParamsBuilder NewInstance()
        {
            return new MixedParamsBuilder();
        }

        /// <summary>
        /// Named and positional values go into the same map.
        /// </summary>
        public MixedParamsBuilder SetNamedValue(string key, string value)
        {
            map.Put(key, value);
            return this;
        }

        public MixedParamsBuilder SetPositionalValues(params string[] values)
        {
            for (int i = 0; i < values.Length; i++)
            {
                // Positions start at 1: values ("a", "b") are stored under "@%1" and "@%2".
                map.Put(PositionKeyAt(i + 1), values[i]);
            }
            return this;
        }

        private static string PositionKeyAt(int i)
        {
            return string.Format("@%{0}", i);
        }

        public MixedParams Build()
        {
            return new DefaultMixedParams(map);
        }
    }
}
