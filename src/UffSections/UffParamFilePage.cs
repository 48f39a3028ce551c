/*
 * Reads a parameter-file section as a block of 32-bit words and keeps those words as ClientData,
 * then reparses the same bytes as 6-byte records of index byte, group byte and 32-bit value. The
 * records only feed NodeName and NodeInfo; Serialize does not touch them and passes only
 * ClientData on to the base class.
 */
using System.Collections.Generic;
using System.Text;

namespace UffTool.UffSections
{
    public class UffParamFilePage : UFFBase
    {
        private List<ParamFileValue> paramValueItems = new List<ParamFileValue>();

        internal List<ParamFileValue> ParamValueItems
        {
            get => paramValueItems;
            private set => paramValueItems = value;
        }

        public UffParamFilePage()
        {
            sectionType = eUFFSectionType.UFFSEC_PARAMFILE_PAGE;
        }

        public override void Serialize(System.IO.BinaryWriter writer)
        {
            // Swaps a null ClientData for an empty array, so the base writer always gets an array.
            ClientData = ClientData ?? new uint[0];
            base.Serialize(writer);
        }

        public override void DeSerialize(System.IO.BinaryReader reader)
        {
            // Skips one word of the remaining block and splits the rest into 6-byte records, with
            // integer division. For example, with 7 words left: (7 - 1) * 4 = 24 bytes, and 24 / 6
            // = 4 records.
            int paramCount = (int)((sectionSize - Length - 1) * 4) / 6;
            List<uint> paramDescs = new List<uint>();

            // Unlike paramCount, this counts every remaining word, with none skipped.
            int paramVarCount = (int)(sectionSize - Length);
            byte idx;
            uint val;

            for (int i = 0; i < paramVarCount; i++)
            {
                paramDescs.Add(reader.ReadUInt32());
            }

            // Rewinds to the start of the word block, so the record loop reads the same bytes a
            // second time.
            var pos = reader.BaseStream.Position - (paramVarCount * 4);
            reader.BaseStream.Position = pos;

            for (int i = 0; i < paramCount; i++)
            {
                // Index comes before group in the stream, but the constructor takes group first.
                idx = reader.ReadByte();
                byte grp = reader.ReadByte();
                val = reader.ReadUInt32();
                ParamValueItems.Add(new ParamFileValue(grp, idx, val));
            }
            // Moves to the end of the full word block, whatever the records consumed.
            reader.BaseStream.Position = pos + paramVarCount * 4;

            ClientData = paramDescs.ToArray();

            // The base class reads only after the stream is past this section's payload.
            base.DeSerialize(reader);
        }

        public override string NodeName
        {
            get =>
                sectionType + "  [\"Parameter Definition File\" - " +
                    "Parameter Count: " + ParamValueItems.Count +
                    "]";
        }

        public override string NodeInfo
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("Parameter Count: " + ParamValueItems.Count);
                foreach (ParamFileValue item in ParamValueItems)
                {
                    sb.AppendLine(item.ToString());
                }

                return sb.ToString();
            }
        }

        internal class ParamFileValue
        {
            public byte Group { get; private set; }
            public byte Index { get; private set; }
            public uint Value { get; private set; }

            public ParamFileValue(byte grp, byte idx, uint value)
            {
                Group = grp;
                Index = idx;
                Value = value;
            }

            /// <summary>
            /// Value is printed in hexadecimal.
            /// </summary>
            public override string ToString() =>
                "[Group: " + Group + ", Index: " + Index + ", Value: " + Value.ToString("X") + "]";
        }
    }
}
