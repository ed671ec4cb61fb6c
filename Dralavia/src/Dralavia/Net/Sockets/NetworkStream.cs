/*
 * Stream subclass whose members all do nothing: writes and seeks are ignored, reads return 0, and
 * DataAvailable is always false.
 */
using Dralavia.IO;

namespace Dralavia.Net.Sockets
{
    public class NetworkStream : Stream
    {
        public override void Write(byte[] buffer, int offset, int count)
        {
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return 0;
        }

        public override void Seek(int _Offset, SeekOrigin _Origin)
        {
        }

        public override byte ReadByte()
        {
            return 0;
        }

        public bool DataAvailable
        {
            get { return false; }
        }

        public void Close()
        {
        }
    }
}
