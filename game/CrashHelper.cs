/*
 * Crash ends the process on purpose by raising a native exception through the Windows kernel32
 * API.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

public class CrashHelper : MonoBehaviour
{
	[DllImport("kernel32.dll")]
	extern static void RaiseException(uint dwExceptionCode, uint dwExceptionFlags, uint nNumberOfArguments, IntPtr lpArguments);

	internal static void Crash()
	{
		RaiseException(13, 0, 0, new IntPtr(1));
	}
}
