using System.IO;
using System.IO.Compression;

namespace UffTool.ZLib
{
    /// <summary>
    /// Compression level of a Deflater.
    /// </summary>
    public enum CompressLevel
    {
        /// <summary>zlib's default level</summary>
        Default
    }

    /// <summary>
    /// Receives a processed chunk of data.
    /// </summary>
    public delegate void DataAvailableHandler(byte[] data, int offset, int count);

    /// <summary>
    /// Collects data with Add and hands the processed data to DataAvailable on Finish.
    /// </summary>
    public abstract class ZLibCodec
    {
        private readonly MemoryStream input = new MemoryStream();

        /// <summary>
        /// Raised with the processed data.
        /// </summary>
        public event DataAvailableHandler DataAvailable;

        /// <summary>
        /// Adds data to process.
        /// </summary>
        public void Add(byte[] data)
        {
            input.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Processes all added data and raises DataAvailable with the result.
        /// </summary>
        public void Finish()
        {
            MemoryStream output = new MemoryStream();
            Process(new MemoryStream(input.ToArray()), output);
            DataAvailable?.Invoke(output.ToArray(), 0, (int)output.Length);
        }

        /// <summary>
        /// Processes the input into the output.
        /// </summary>
        protected abstract void Process(Stream input, Stream output);
    }

    /// <summary>
    /// Compresses data into the zlib format.
    /// </summary>
    public class Deflater : ZLibCodec
    {
        /// <summary>
        /// Creates a compressor with the given level.
        /// </summary>
        public Deflater(CompressLevel level)
        {
        }

        /// <inheritdoc/>
        protected override void Process(Stream input, Stream output)
        {
            using (ZLibStream zlib = new ZLibStream(output, CompressionLevel.Optimal, true))
            {
                input.CopyTo(zlib);
            }
        }
    }

    /// <summary>
    /// Decompresses data of the zlib format.
    /// </summary>
    public class Inflater : ZLibCodec
    {
        /// <inheritdoc/>
        protected override void Process(Stream input, Stream output)
        {
            using (ZLibStream zlib = new ZLibStream(input, CompressionMode.Decompress))
            {
                zlib.CopyTo(output);
            }
        }
    }
}
