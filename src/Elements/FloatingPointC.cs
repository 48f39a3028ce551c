namespace UffTool.Elements {
    /// <summary>
    /// Class to represent the 2420 datataset documententation
    /// </summary>
    public class FloatingPointC : VirtualRealC {
        /// <summary>
        /// De-serialization constructor.
        /// </summary>
        public FloatingPointC() {
            // Only the type is set; the other fields are filled later when the element is read.
            SetType(UffSections.eElementType.FloatingPointC);
        }

        /// <summary>
        /// Creates the parameter.
        /// </summary>
        public FloatingPointC(ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset, uint defaultVal)
            : base(UffSections.eElementType.FloatingPointC, intVarMemCr, parIdx, flags, varOffset, defaultVal) {
        }

        /// <summary>
        /// Gets the node name clear text
        /// </summary>
        public override string NodeName {
            // Same display name as FloatingPoint, so the two element types look alike in the node
            // tree.
            get { return "FloatingPoint"; }
        }

    }
}
