using UffTool.UffSections.Helper;
using System.Diagnostics.CodeAnalysis;

namespace UffTool.UffSections
{
    internal static class Extensions
    {
        internal static string GetTypeName(this eElementType et)
        {
            switch (et)
            {
                case eElementType.CScaleFloat:
                    return (string)GetString(6156);
                case eElementType.CLimitFloat:
                    return (string)GetString(6184);
                default:
                    return et.ToString();
            }
        }

        internal static object GetString(int b)
        {
            return btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(b);
        }
    }
}
