/*
 * Socket type whose Available count is always zero.
 */
namespace Dralavia.Net.Sockets
{
	public class Socket
	{
		public int Available
		{
			get
			{
				return 0;
			}
		}
	}
}
