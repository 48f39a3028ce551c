namespace UffTool.Elements
{
    /// <summary>
    /// Address to a hex value, e g choose between functions
    /// </summary>
    public class BitPtr : VirtualRealC
    {
        /// <summary>
        /// De-serialization constructor.
        /// </summary>
        public BitPtr()
        {
            // Only the type is set here; the other fields are filled later when the element is
            // read. Everything but the type and the node name comes from VirtualRealC.
            SetType(UffSections.eElementType.BitPtr);
        }

        /// <summary>
        /// Creates a bit pointer parameter.
        /// </summary>
        public BitPtr(ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset, uint defaultVal)
            : base(UffSections.eElementType.BitPtr, intVarMemCr, parIdx, flags, varOffset, defaultVal)
        {
        }

        /// <summary>
        /// Port Name.
        /// </summary>
        public override string NodeName
        {
            get
            {
                return ($"BitPtr");
            }
        }
    }
}
