using System.IO;

namespace Common
{
    public static class StreamExtensions
    {
        /// <summary>
        /// Reads the stream to its end, chunkSize bytes at a time.
        /// </summary>
        public static byte[] ReadBytesByChunks(this Stream stream, int chunkSize)
        {
            using (var result = new MemoryStream())
            {
                var buffer = new byte[chunkSize];
                int read;
                while ((read = stream.Read(buffer, 0, chunkSize)) > 0)
                    result.Write(buffer, 0, read);
                return result.ToArray();
            }
        }
    }
}
