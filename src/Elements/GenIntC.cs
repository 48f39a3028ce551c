namespace UffTool.Elements {
    /// <summary>
    /// Class to represent the 2420 datataset documententation
    /// </summary>
    public class GenIntC : VirtualRealC {
        /// <summary>
        /// De-serialization constructor.
        /// </summary>
        public GenIntC() {
            // Only the type is set; the other fields are filled later when the element is read.
            SetType(UffSections.eElementType.GenIntC);
        }

        /// <summary>
        /// Creates the parameter.
        /// </summary>
        public GenIntC(ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset, uint defaultVal)
            : base(UffSections.eElementType.GenIntC, intVarMemCr, parIdx, flags, varOffset, defaultVal) {
        }

        /// <summary>
        /// Gets the node name clear text
        /// </summary>
        public override string NodeName {
            // The display name leaves out the C that sets this type apart.
            get { return "GenInt"; }
        }

    }
}
