// Stand-in for the LZF compression library: decompression of LZF data (liblzf format).
namespace Lzf
{
	public class LZF
	{
		/// <summary>
		/// Unpacks input[inputOffset .. inputLength) into output[0 .. outputLength) and returns the
		/// number of bytes written, or 0 when the output is too small or the data is broken.
		/// Each control byte below 32 starts a run of control+1 literal bytes; a larger one is a
		/// back reference: length (control&gt;&gt;5)+2, plus a following byte when that is 7+2,
		/// and distance ((control&amp;31)&lt;&lt;8) + next byte + 1.
		/// </summary>
		public int Decompress(byte[] input, int inputLength, int inputOffset, byte[] output, int outputLength)
		{
			int iidx = inputOffset;
			int oidx = 0;

			while (iidx < inputLength)
			{
				int ctrl = input[iidx++];

				if (ctrl < 32)
				{
					ctrl++;
					if (oidx + ctrl > outputLength || iidx + ctrl > inputLength)
						return 0;
					System.Buffer.BlockCopy(input, iidx, output, oidx, ctrl);
					iidx += ctrl;
					oidx += ctrl;
				}
				else
				{
					int len = ctrl >> 5;
					if (len == 7)
					{
						if (iidx >= inputLength)
							return 0;
						len += input[iidx++];
					}
					if (iidx >= inputLength)
						return 0;
					int reference = oidx - ((ctrl & 0x1f) << 8) - input[iidx++] - 1;
					len += 2;
					if (oidx + len > outputLength || reference < 0)
						return 0;
					// Byte by byte, as the copy may overlap what it writes.
					for (int i = 0; i < len; i++)
						output[oidx++] = output[reference++];
				}
			}
			return oidx;
		}
	}
}
