/*
 * Holds one scheduled application's settings and stores them under a numbered subkey of the
 * current user's SOFTWARE\AppController registry key. The constructor first fills in defaults and
 * then overwrites them with any stored values, so a new instance reflects the registry whenever
 * that slot exists. The two flags are stored as the strings "1" and "0". When loading, any string
 * other than "0" counts as true. Indexes outside 0 to MAX_NUMENTRIES-1 are never saved.
 */
using System;

namespace AppController
{

	public class AppInfo 
	{
		/// <summary>
		/// Slot indexes must stay below this bound; SaveAppInfo silently skips an index of 10 or
		/// more.
		/// </summary>
		public static int MAX_NUMENTRIES = 10;
		public static string DEF_PATH = "";
		public static string DEF_PROCNAME = "New App";
		/// <summary>
		/// A start or stop time equal to this string is never acted on by the scheduler's
		/// CheckTimeRange.
		/// </summary>
		public static string DEF_TIME = "Never";
		public static bool DEF_USEKILL = false;
		/// <summary>
		/// String forms of the flag defaults, used as fallbacks when a registry value is missing.
		/// </summary>
		public static string DEF_USEKILLSTR = "0";
		public static bool DEF_MULTISTART = false;
		public static string DEF_MULTISTARTSTR = "0";

		public int m_Index;
		public string m_Path;
		public string m_ProcName;
		public string m_StartTime;
		public string m_StopTime;
		public bool m_UseKill;
		public bool m_MultiStart;

		/// <summary>
		/// ProcName survives only if no stored slot exists; otherwise LoadAppInfo replaces it with
		/// the stored name or DEF_PROCNAME.
		/// </summary>
		public AppInfo(string ProcName, int Idx)
		{
			// default application info w/ no info in registry
			m_Index = Idx;
			m_Path = DEF_PATH;
			m_ProcName = ProcName;
			m_StartTime = DEF_TIME;
			m_StopTime = DEF_TIME;
			m_UseKill = DEF_USEKILL;
			m_MultiStart = DEF_MULTISTART;
			// load from registry, if any
			LoadAppInfo(Idx);
		}

		/// <summary>
		/// Opens the slot read-only just to test that it exists, then reopens the parent writable
		/// and deletes the whole numbered subtree; a missing slot does nothing.
		/// </summary>
		public static void RemoveAppInfo(int Idx)
		{
			// delete info from reqistry
			Microsoft.Win32.RegistryKey AppKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\"+"AppController" + "\\" + Idx.ToString());
			if (AppKey != null)
			{			
				AppKey.Close();
				AppKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\"+"AppController", true);
				if (AppKey != null)
					AppKey.DeleteSubKeyTree(Idx.ToString());
			}
		}

		/// <summary>
		/// Returns false and leaves every field unchanged when the slot is missing; each absent
		/// value falls back to its default, e.g. missing UseKill gives "0" and so false.
		/// </summary>
		public bool LoadAppInfo(int Idx)
		{
			// load app info from registry
			Microsoft.Win32.RegistryKey AppKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\"+"AppController" + "\\" + Idx.ToString());
			if (AppKey != null)
			{			
				m_Index = Idx;
				m_Path = (string) AppKey.GetValue("Path", DEF_PATH);
				m_ProcName = (string) AppKey.GetValue("ProcName", DEF_PROCNAME);
				m_StartTime = (string) AppKey.GetValue("StartTime", DEF_TIME);
				m_StopTime = (string) AppKey.GetValue("StopTime", DEF_TIME);
				string StrUseKill = (string) AppKey.GetValue("UseKill", DEF_USEKILLSTR);
				m_UseKill = (StrUseKill.CompareTo("0")!=0);
				string StrMultiStart = (string) AppKey.GetValue("MultiStart", DEF_MULTISTARTSTR);
				m_MultiStart = (StrMultiStart.CompareTo("0")!=0);
				return true;
			}
			else
				return false;
		}

		public void SaveAppInfo()
		{
			// save app info to registry 
			Microsoft.Win32.RegistryKey SoftwareKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE", true);
			if ((m_Index<0)||(m_Index>=MAX_NUMENTRIES))
				return;
			if (SoftwareKey == null)
				return;
			SoftwareKey = SoftwareKey.CreateSubKey("AppController");
			if (SoftwareKey == null)
				return;
			// CreateSubKey opens the subkey if it already exists, so saving again overwrites
			// values in place.
			SoftwareKey = SoftwareKey.CreateSubKey(m_Index.ToString());
			if (SoftwareKey == null)
				return;
			SoftwareKey.SetValue("Path", m_Path);
			SoftwareKey.SetValue("ProcName", m_ProcName);
			SoftwareKey.SetValue("StartTime", m_StartTime);
			SoftwareKey.SetValue("StopTime", m_StopTime);
			// Flags are written as "1"/"0" strings to match the string comparison in LoadAppInfo.
			SoftwareKey.SetValue("UseKill", m_UseKill ? "1" : "0");
			SoftwareKey.SetValue("MultiStart", m_MultiStart ? "1" : "0");
		}

		public AppInfo Copy()
		{
			// create deep copy of application info
			AppInfo ai = new AppInfo(DEF_PROCNAME,0);
			// These assignments overwrite whatever the constructor loaded for slot 0, so the copy
			// matches this instance regardless of stored data.
			ai.m_Index = m_Index;
			ai.m_Path = m_Path;
			ai.m_ProcName = m_ProcName;
			ai.m_StartTime = m_StartTime;
			ai.m_StopTime = m_StopTime;
			ai.m_UseKill = m_UseKill;
			ai.m_MultiStart = m_MultiStart;
			return ai;
		}

	}
}
