/*
 * Maps fixed numeric ids to the label texts that sections and elements print, such as value
 * prefixes like "Min: " and element type names like "VirtualReal16".
 */
using System.Collections.Generic;

namespace UffTool.UffSections.Helper
{
    /// <summary>
    /// Table of the texts that the sections and elements show, by id.
    /// </summary>
    internal static class StringTable
    {
        /// <summary>
        /// The ids are sparse and not consecutive. Only the pairs listed here exist, and nothing
        /// adds to the table at run time.
        /// </summary>
        private static readonly Dictionary<int, string> texts = new Dictionary<int, string>
        {
            { 348, "Default: " },
            { 370, "DispTypeUnit: " },
            { 402, "Min: " },
            { 416, "Max: " },
            { 1602, "Int2ExtMul32: " },
            { 1666, "Int2ExtMul16: " },
            { 1976, "Int2ExtDiv32: " },
            { 2008, "Int2ExtDiv16: " },
            { 2814, "PackedBool" },
            { 2840, "ActiveBitMask: " },
            { 2874, "Par16Bit" },
            { 2898, "Raw32" },
            { 2912, "Par16BitC" },
            { 2938, "Raw16" },
            { 2952, "Ready" },
            { 2966, "Reset" },
            { 2980, "ValuePtr" },
            { 3002, "VirtualReal" },
            { 3030, "VirtualReal16" },
            { 3592, "  " },
            { 3604, "U32 values:" },
            { 3630, " = " },
            { 3642, "I32 values:" },
            { 3668, "Float values:" },
            { 3698, "String values:" },
            { 3730, "Lists:" },
            { 3746, ":" },
            { 6156, "CScale_Float" },
            { 6184, "CLimit_Float" }
        };

        /// <summary>
        /// Returns the text of the id.
        /// </summary>
        internal static string GetText(int id)
        {
            // The dictionary indexer has no fallback, so an id missing from the table throws
            // KeyNotFoundException instead of returning an empty text.
            return texts[id];
        }
    }
}
