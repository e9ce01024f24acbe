// Does Civil 3D's part: loads the subassembly's assembly named by the first argument, as a catalog entry points Civil 3D at it, creates the subassembly and calls it.
using System;
using System.Reflection;

class Host
{
	static void Main(string[] args)
	{
		Assembly assembly = Assembly.LoadFrom(args[0]);
		// Passing true makes a missing type throw, so the run exits nonzero instead of continuing.
		Type type = assembly.GetType("Subassembly.RStO12_Zeile_2_Tafel_4_V2020_1", true);
		object subassembly = Activator.CreateInstance(type);
		// The tests expect one output line per call in exactly this order.
		foreach (string name in new string[] { "GetLogicalNames", "GetInputParameters", "GetOutputParameters", "Draw" })
			type.GetMethod(name).Invoke(subassembly, null);
	}
}
