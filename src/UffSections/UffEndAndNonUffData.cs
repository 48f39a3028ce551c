/*
 * Holds the block of bytes that follows the UFF sections, optionally run through the ZLib Deflater
 * when read and through the Inflater when loaded. Both stream objects push their output through
 * the one DataAvailable handler into _decompressedPayload, so that list must be reset before each
 * run. Serialize writes an empty client-data header through the base class and then the payload
 * padded to four bytes; DeSerialize takes every byte left in the stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UffTool.ZLib;

namespace UffTool.UffSections
{
    public partial class UffEndAndNonUffData : UFFBase
    {
		private bool _isCompressed;
		/// <summary>
		/// Stored bytes, kept uncompressed unless DeSerialize was asked to keep raw input.
		/// </summary>
		private List<byte> _payload;
		/// <summary>
		/// Output buffer shared by Deflater and Inflater runs; overwritten on every compressing
		/// read of Payload and every inflating load.
		/// </summary>
		private List<byte> _decompressedPayload;
		private bool _autoCompress;
		/// <summary>
		/// When set with Compress on, DeSerialize stores the bytes as read and skips inflation.
		/// </summary>
		private bool _keepRawPayload;

        public bool IsCompressed
        {
            get { return _isCompressed; }
            private set { _isCompressed = value; }
        }


        public bool Compress
        {
            get { return _autoCompress; }
            set { _autoCompress = value; }
        }
        /// <summary>
        /// Appends chunk[offset] up to chunk[offset + count - 1]. It is only wired up after
        /// _decompressedPayload has been assigned, so the null check guards calls made outside that
        /// setup.
        /// </summary>
        void decompressor_DataAvailable(byte[] chunk, int offset, int count)
        {


            if (_decompressedPayload == null)
                throw new Exception("No decompressed data available!");

            for (int i = offset; i < offset + count; i++)
            {
                _decompressedPayload.Add(chunk[i]);
            }


        }

        public List<byte> Payload
        {
            get
            {
                // With Compress off, this is the stored list itself, not a copy.
                if (!_autoCompress)
                    return _payload;

                // Each read builds a new list and runs the Deflater again, so callers get a fresh
                // list every time.
                _decompressedPayload = new List<byte>();
                Deflater deflater = new Deflater(CompressLevel.Default);
                deflater.DataAvailable += decompressor_DataAvailable;
                deflater.Add(_payload.ToArray());
                deflater.Finish();

                return _decompressedPayload;
            }
        }


        public List<byte> UncompressedPayload
        {
            get
            {
                return _payload;
            }
        }
        public uint FileLength
        {
            get
            {
                // Follows Payload, so with Compress on it counts the Deflater output, not the
                // stored bytes.
                return (uint)Payload.Count;
            }
        }

        public UffEndAndNonUffData(bool compress, bool keepRawPayload = false)
        {
            sectionType = eUFFSectionType.UFFSEC_UFFEND_AND_GET_NONUFFDATA_FILEPOINTER;
            Compress = compress;
            _keepRawPayload = keepRawPayload;
            _payload = new List<byte>();
        }

        public UffEndAndNonUffData(List<byte> payloadData, bool compress = false): this(compress)
        {
            // The chained constructor has already set Compress to the same value and left
            // raw-keeping off.
            IsCompressed = compress;
            _payload = new List<byte>(payloadData);
        }

        public override void Serialize(BinaryWriter writer)
        {
            // An empty array is set so the base header carries no client-data words for this
            // section.
            ClientData = new UInt32[] { };
            base.Serialize(writer);

            writer.Write(Payload.ToArray());

            // Zero bytes are added until the written length is a multiple of four: a 10-byte
            // payload gets 2 bytes of padding, a 12-byte one gets none.
            int padding = 0;
            while (((padding + Payload.Count) % 4) != 0)
            {
                padding++;
                writer.Write((byte)0);
            }
        }
        public uint NonUffDataCRC
        {
            get
            {
                // The checksum covers Payload, so with Compress on it is taken over the compressed
                // bytes that Serialize writes.
                return new Crc16().ComputeChecksum(Payload.ToArray());
            }
        }

        public override void DeSerialize(BinaryReader reader)
        {
            ClientData = null;
            base.DeSerialize(reader);
            List<byte> data = new List<byte>();

            // Reads byte by byte until ReadByte throws at the end of the stream; the empty catch
            // treats any exception as the end of the data.
            try
            {
                while (true)
                {
                    data.Add(reader.ReadByte());
                }
            }
            catch
            {

            }

            if (Compress)
            {
                // Raw mode keeps the input unchanged, so a later compressing read of Payload
                // deflates these bytes as they are.
                if (_keepRawPayload)
                {
                    _payload = data;
                    return;
                }
                _decompressedPayload = new List<byte>();
                Inflater inflater = new Inflater();
                inflater.DataAvailable += decompressor_DataAvailable;

                inflater.Add(data.ToArray());
                inflater.Finish();
                // Copies the inflated bytes so _payload does not share the buffer that later runs
                // clear.
                _payload = new List<byte>(_decompressedPayload.ToArray());
            }
            else
            {
                _payload = data;
            }
        }

        public override string NodeName
        {
            get
            {
                return sectionType.ToString() + Environment.NewLine;
            }
        }
        public override string NodeInfo
        {
            get
            {
                StringBuilder NewData = new StringBuilder();
                NewData.AppendLine("Payload Size: " + _payload.Count + " bytes");
                NewData.AppendLine("Payload Data:");

                // The dump stops after 128 bytes, with 16 values per line.
                for (int i = 0; i < _payload.Count; i++)
                {
                    if (i >= 128)
                        break;
                    if (i != 0)
                    {
                        if (i % 16 == 0)
                        {
                            NewData.AppendLine();
                        }
                    }
                    // Format "X" gives uppercase hex with no zero padding: 10 prints as A, 255 as
                    // FF.
                    NewData.Append(_payload[i].ToString("X") + " ");
                }
                if (_payload.Count > 128)
                {
                    NewData.AppendLine();
                    NewData.AppendLine("...");
                }
                NewData.AppendLine();
                NewData.AppendLine("Payload Text: \t");
                // Decodes the whole payload, not just the 128 bytes dumped above.
                string payloadText = Encoding.UTF8.GetString(_payload.ToArray());
                NewData.AppendLine(payloadText);
                return NewData.ToString();
            }
        }
    }
}
