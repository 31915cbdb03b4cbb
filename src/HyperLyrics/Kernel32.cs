/*
 * Declares three kernel32 imports for opening another process, reading a block of its memory into
 * a byte array and closing the handle afterwards.
 */
using System;
using System.Runtime.InteropServices;

namespace HyperLyrics
{
	static class Kernel32
	{
		[DllImport("kernel32.dll")]
		public static extern IntPtr OpenProcess(uint dwDesiredAccess, int bInheritHandle, uint dwProcessId);

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern int ReadProcessMemory(IntPtr hProcess, IntPtr lpBaseAddress, byte[] lpBuffer, uint nSize, out IntPtr lpNumberOfBytesRead);

		[DllImport("kernel32.dll")]
		public static extern int CloseHandle(IntPtr hObject);
	}
}
