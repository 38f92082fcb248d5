/*
 * ReadAtLeastAsync keeps calling ReadAsync, moving offset forward and shrinking count, until at
 * least minimumCount bytes have arrived or the stream ends. ReadExactlyAsync passes count as both
 * the limit and the minimum.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.QualaZo.Patroller.Core.Extension
{
    public static class StreamExtensions
    {
        public static async Task<int> ReadAtLeastAsync(this Stream s, byte[] buffer, int offset, int count, int minimumCount, CancellationToken cancellationToken)
        {
            int totalCount = 0;
            do
            {
                cancellationToken.ThrowIfCancellationRequested();
                int numRead = await s.ReadAsync(buffer, offset, count, cancellationToken);
                // A zero read means end of stream, and the check after the loop then throws
                // EndOfStreamException if the minimum was not reached.
                if (numRead <= 0)
                    break;
                totalCount += numRead;
                // For example, with count 10, a read of 6 leaves the next read to fill 4 bytes
                // starting at offset+6.
                offset += numRead;
                count -= numRead;
            } while (totalCount < minimumCount);
            if (totalCount < minimumCount)
                throw new EndOfStreamException();
            return totalCount;
        }

        public static Task ReadExactlyAsync(this Stream s, byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            return s.ReadAtLeastAsync(buffer, offset, count, count, cancellationToken);
        }
    }
}
