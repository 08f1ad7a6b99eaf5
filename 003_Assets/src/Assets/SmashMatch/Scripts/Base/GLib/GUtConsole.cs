/*
 * Polls the static GetFromConsole hook, which all instances share, on each Update and queues any
 * line it returns. Each Update then hands at most the oldest queued line to OnExeCommand; nothing
 * runs while the hook is unset.
 */
namespace GLib
{
	public class GUtConsoleHelper
	{	
		public delegate bool FnGetFromConsole(GUtConsoleHelper c, ref string sInput);
		public delegate void FnExecuteCommand(string s);
		public static FnGetFromConsole	GetFromConsole = null;
		public FnExecuteCommand			OnExeCommand = null;
		private System.Collections.Generic.List<string> m_lstCommand;

		public GUtConsoleHelper()
		{
			m_lstCommand = new System.Collections.Generic.List<string>();
		}
		
		public void Update()
		{
			if (GetFromConsole == null)
				return;
			
			string inputData = string.Empty;
			if (GetFromConsole(this, ref inputData))
			{
				m_lstCommand.Add(inputData);
			}
			
			if (m_lstCommand.Count != 0)
			{
				string a = m_lstCommand[0];
				m_lstCommand.RemoveAt(0);
				if (OnExeCommand != null)
					OnExeCommand(a);
			}
		}
	}
}
