/*
 * Removes every semicolon-separated entry containing the first command-line argument, ignoring
 * case, from the machine-wide DevicePath registry value, then writes the rest back. Progress goes
 * to Trace, and any exception is logged there.
 */
using System;
using System.Diagnostics;
using Microsoft.Win32;

namespace RemoveDevicePathFromRegistryKey
{
	static class Program
	{
		/// <summary>
		/// Главная точка входа для приложения.
		/// </summary>
		[STAThread]
		static void Main(string[] commandLinearAs)
		{
			Trace.WriteLine("Enter to RemoveDevicePathFromRegistryKey");
			try {
				Trace.WriteLineIf(commandLinearAs.Length < 1, "Error commandLinearAs.Length < 1");
				if(commandLinearAs.Length < 1)
					return;

				string pathListAs = commandLinearAs[0].Trim();
				// Trimming backslashes from both ends lets "C:\Drv\" and "C:\Drv" match alike.
				pathListAs = pathListAs.Trim(new Char[] {'\\'});
				Trace.WriteLineIf(pathListAs.Length < 1, "Error pathListAs is empty");
				if(pathListAs.Length < 1)
					return;
				using(RegistryKey keyAr = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion", true)) {
					Trace.WriteLine(@"OpenSubKey SOFTWARE\Microsoft\Windows\CurrentVersion");
					// Environment names such as %SystemRoot% stay unexpanded, so they are written
					// back unchanged.
					string DevicePathStr = (keyAr.GetValue("DevicePath", null, RegistryValueOptions.DoNotExpandEnvironmentNames) as string).Trim();
					Trace.WriteLine("Current DevicePathStr: " + DevicePathStr);
					string[] tmpOldPathAs = DevicePathStr.Split(new Char[] {';'});
					string newPathListAs=string.Empty;
					foreach(string iAs in tmpOldPathAs) {
						string tmpPathAs = iAs.Trim().Trim(new Char[] {'\\'});
						// This is a substring test, so argument "Drv" removes both "C:\Drv" and
						// "D:\OldDrv\x".
						if(tmpPathAs.ToLower().IndexOf(pathListAs.ToLower()) <= -1)
							newPathListAs += tmpPathAs + ";";
					}
					// Drops the trailing separator, so "a;b;" becomes "a;b".
					newPathListAs = newPathListAs.Trim(new Char[] {';'});
					Trace.WriteLine("Set new DevicePath: " + newPathListAs);
					// Reusing the current value kind keeps an ExpandString value expandable.
					keyAr.SetValue("DevicePath", newPathListAs, keyAr.GetValueKind("DevicePath"));
				}
			}
			catch(Exception ex) {
				Trace.WriteLine("Error\n " + ex.ToString());

			}
		}
	}
}
