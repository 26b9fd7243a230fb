// Stand-ins for the two Java classes the scripts reach through AndroidJavaClass: the terminal's host
// activity (UnityPlayer.currentActivity) and the putting sensor's serial port class. Written for the
// console host; no real device or Android host is behind them.
using System.Collections.Generic;

namespace Android
{
	public class UnityPlayer
	{
		public static HostActivity currentActivity = new HostActivity();
	}

	/// <summary>The host activity: logs what the game asks of it. It never sends coin messages.</summary>
	public class HostActivity
	{
		/// <summary>Whether the host reports an app update (the host's `update on|off`).</summary>
		public static bool UpdateAvailable;
		public static readonly List<string> Commands = new List<string>();
		public void Command(string c)
		{
			Commands.Add(c);
			UnityEngine.Engine.Write("[host] " + c);
		}
		public bool checkUpdate() { return UpdateAvailable; }
	}

	/// <summary>
	/// The sensor's serial port. Frames are STX, CMD, two length bytes, two data bytes, CRC (XOR of
	/// bytes 1-5), ETX. As the device it acknowledges what the game sends; the sensor's own reports
	/// are put on the queue with Report.
	/// </summary>
	public class SerialJava
	{
		static readonly List<byte[]> received = new List<byte[]>();
		public static readonly List<byte[]> Sent = new List<byte[]>();
		public static bool Open, Sleep;
		public static byte Mode;

		public static void Reset() { received.Clear(); Sent.Clear(); Open = Sleep = false; Mode = 0; }

		public static byte[] Frame(byte cmd, byte d2, byte d3, byte d4, byte d5)
		{
			byte[] f = { 0x02, cmd, d2, d3, d4, d5, 0, 0x03 };
			for (int i = 1; i <= 5; i++) f[6] ^= f[i];
			return f;
		}
		/// <summary>A report from the sensor: two signed big-endian values in hundredths.</summary>
		public static void Report(byte cmd, float a, float b)
		{
			short x = (short)System.Math.Round(a * 100), y = (short)System.Math.Round(b * 100);
			received.Add(Frame(cmd, (byte)(x >> 8), (byte)x, (byte)(y >> 8), (byte)y));
		}

		public static int serialOpen(string path, int baud, int flags) { Open = true; return 1; }
		public static int serialClose() { Open = false; return 1; }
		public static int GetIndex() { return received.Count; }
		public static byte GetByte(int i) { return received[0][i]; }
		public static int RemoveFirst() { received.RemoveAt(0); return received.Count; }
		public static int SendData(byte[] data, int length, int flags)
		{
			byte[] f = new byte[length];
			System.Array.Copy(data, f, length);
			Sent.Add(f);
			if (f[1] == 0x10) received.Add(Frame(0x10, 0, 0, 0, 0));
			else if (f[1] == 0x11) { Mode = f[5]; received.Add(Frame(0x11, 0, 0, 0, Mode)); }
			else if (f[1] == 0x13) received.Add(Frame(0x13, 0, 0, 0, (byte)(Sleep ? 1 : 0)));
			return length;
		}
	}
}
