/*
 * Turns an eElementType into a display name, taking text from StringTable by id for the two float
 * kinds and using the enum name for the rest.
 */
using UffTool.UffSections.Helper;

namespace UffTool.UffSections
{
    internal static class Extensions
    {
        internal static string GetTypeName(this eElementType et)
        {
            switch (et)
            {
                case eElementType.CScaleFloat:
                    return GetString(6156);
                case eElementType.CLimitFloat:
                    return GetString(6184);
                // Any other value, including an undefined number, goes through Enum.ToString,
                // which gives its digits.
                default:
                    return et.ToString();
            }
        }

        internal static string GetString(int id)
        {
            return StringTable.GetText(id);
        }
    }
}
