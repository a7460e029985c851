/*
 * Supplies named translation parameters as a string-to-object map.
 */
using Collections.Map;

namespace Translator.Core
{
    public interface MixedParams
    {
        Map<string, object>GetParameters();
    }
}
