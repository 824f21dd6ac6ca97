using System;
using System.Diagnostics;

namespace AppController
{
	public class ProcessHandler
	{
		public ProcessHandler()
		{
		}
		
		/// <summary>
		/// Returns false if a process with the same name runs and multiple starts are off, or if
		/// Process.Start throws. Otherwise it returns true.
		/// </summary>
		public bool StartProcess(string path, bool flagmultiple)
		{
			//Get the process Name from the Path
			Process[] pList = Process.GetProcessesByName(GetProcName(path));
			if( (pList.Length > 0) && (flagmultiple==false) )
			{
				//A process is already running, do nothing.
				return false;
			}
			try
			{
				Process.Start(path);
			}
			catch(Exception)
			{
				//No such program, or no path given.
				return false;
			}
			return true;
		}
		
		public int StopProcess(string path, bool flagkill)
		{
			int i;
			int ret = 0;
			//Get the process Name from the Path
			Process[] pList = Process.GetProcessesByName(GetProcName(path));
			// Matching is by process name only, so every process with that name is counted, not
			// just ones started here.
			for(i=0; i<pList.Length; i++)
			{
				if(flagkill==false)
				{
					// A true result only means the close message was sent. The process may still
					// be running.
					if( pList[i].CloseMainWindow() == false )
					{
						// Couldn't CloseMainWindow..
					}
					else
					{
						ret++;
					}
				}
				else
				{
					pList[i].Kill();
					ret++;
				}
			}
			return ret;
		}
		
		public string GetProcName(string path)
		{
			int index;
			string ret;
			// "C:\Tools\calc.exe" gives "calc", and "/usr/bin/xeyes" gives "xeyes". Only the last
			// extension goes, so "a.b.exe" gives "a.b".
			index = path.LastIndexOfAny(new char[] {'\\', '/'});
			if(index > -1)
			{
				//its the whole path, so parse it out..
				ret = path.Substring(index + 1);
			}
			else
			{
				//This is just the name without the full path
				ret = path;
			}
			//Strip out the suffix (if present)
			index = ret.LastIndexOf('.');
			if(index > -1)
			{
				ret = ret.Substring(0, index);
			}
			return ret;
		}
	}
}
