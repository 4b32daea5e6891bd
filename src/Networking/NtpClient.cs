/*
 * Queries an NTP server over UDP for the current time and returns it converted to local time. The
 * parameterless overload uses the public NTP pool and turns any failure into DateTime.MinValue,
 * while the other overloads throw on failure.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace Networking
{
	public class NtpClient
	{
		public static DateTime GetNetworkTime()
		{
			try
			{
				DateTime networkTime = NtpClient.GetNetworkTime("pool.ntp.org");
				return networkTime;
			}
			catch (Exception)
			{
			}
			return DateTime.MinValue;
		}
		
		public static DateTime GetNetworkTime(string ntpServer)
		{
			IPAddress[] addressList = Dns.GetHostEntry(ntpServer).AddressList;
			if (addressList == null || addressList.Length == 0)
			{
				throw new ArgumentException("Could not resolve ip address from '" + ntpServer + "'.", "ntpServer");
			}
			// Uses only the first resolved address, on the standard NTP port 123.
			IPEndPoint iPEndPoint = new IPEndPoint(addressList[0], 123);
			return NtpClient.GetNetworkTime(iPEndPoint);
		}
		
		public static DateTime GetNetworkTime(IPEndPoint ep)
		{
			Socket socket = new Socket(ep.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
			byte[] data = new byte[48];
			try
			{
				// One-second limits keep an unresponsive server from blocking the caller for long.
				socket.ReceiveTimeout = 1000;
				socket.SendTimeout = 1000;
				socket.Connect(ep);
				// Builds a 48-byte request with the first header byte set and all other bytes
				// zero.
				data[0] = 27;
				for (int i = 1; i < 48; i++)
				{
					data[i] = 0;
				}
				socket.Send(data);
				socket.Receive(data);
			}
			finally
			{
				socket.Close();
			}
			// The reply's transmit timestamp starts at byte 40, as four big-endian bytes of whole
			// seconds followed by four bytes of binary fraction.
			byte serverReplyTime = 40;
			ulong intPart = 0UL;
			ulong fractPart = 0UL;
			for (int j = 0; j <= 3; j++)
			{
				intPart = 256UL * intPart + (ulong)data[(int)serverReplyTime + j];
			}
			for (int k = 4; k <= 7; k++)
			{
				fractPart = 256UL * fractPart + (ulong)data[(int)serverReplyTime + k];
			}
			// The fraction is in units of 2^-32 seconds, so a fraction of 2^31 becomes 500 ms. The
			// seconds count from 1900, the NTP epoch.
			ulong milliseconds = intPart * 1000UL + fractPart * 1000UL / 4294967296UL;
			TimeSpan timeSpan = TimeSpan.FromTicks((long)milliseconds * 10000L);
			DateTime dateTime = new DateTime(1900, 1, 1);
			dateTime += timeSpan;
			// Converts using the current zone's offset for that instant.
			TimeSpan utcOffset = TimeZone.CurrentTimeZone.GetUtcOffset(dateTime);
			DateTime localTime = dateTime + utcOffset;
			return localTime;
		}
	}
}
