// Stand-in for the proxy template of Civil 3D's Subassembly Composer runtime: each call only says what it is.
namespace Autodesk.SubassemblyComposer.CivilRuntime
{
	public class %SubassemblyClassName_Proxy%
	{
		static void Say(string call)
		{
			System.Console.WriteLine(call + " %SubassemblyClassName_Proxy% %XamlFileName_Proxy% %Version_Proxy%");
		}
		public void Draw()
		{
			Say("Draw");
		}
		public void GetLogicalNames()
		{
			Say("GetLogicalNames");
		}
		public void GetInputParameters()
		{
			Say("GetInputParameters");
		}
		public void GetOutputParameters()
		{
			Say("GetOutputParameters");
		}
	}
}
