/*
 * A public table pairing seven typographic characters (dashes, curly quotes, bullet) with plain
 * ASCII replacements.
 */
namespace Tellevio.CorelDraw.Base
{
    public static class RtfSafeText
    {
        public static readonly (char Character, string Replacement)[] Characters = new(char, string)[7]
        {
            ('–', "-"),
            ('—', "-"),
            ('‘', "'"),
            ('’', "'"),
            ('“', "\""),
            ('”', "\""),
            ('•', "*")
        };
    }
}
