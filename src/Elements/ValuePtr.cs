/*
 * A VirtualRealC element tagged with the ValuePtr type. Its constructor passes every argument to
 * the base with that type, and only the display name differs.
 */
using System;

namespace UffTool.Elements
{
    public class ValuePtr : VirtualRealC
    {
        public ValuePtr()
        {
            SetType(UffSections.eElementType.ValuePtr);
        }

        public ValuePtr(ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset, uint defaultVal)
            : base(UffSections.eElementType.ValuePtr, intVarMemCr, parIdx, flags, varOffset, defaultVal)
        {
        }

        public override String NodeName
        {
            get { return GetText(2980); }
        }
    }
}
