/*
 * A Raw32 element tagged with the Raw16 type and its own display name. Its layout, parsing and
 * packing come unchanged from Raw32.
 */
using System;

namespace UffTool.Elements
{
    public class Raw16 : Raw32
    {
        public Raw16()
        {
            SetType(UffSections.eElementType.Raw16);
        }

        public Raw16(UInt16 intVarMemCr, UInt16 parIdx, UInt32 flags, UInt32 varOffset)
            : base(UffSections.eElementType.Raw16, intVarMemCr, parIdx, flags, varOffset)
        {
        }

        public override String NodeName
        {
            get { return GetText(2938); }
        }
    }
}
