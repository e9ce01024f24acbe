/*
 * Builds a proxy assembly when needed, loads it, and forwards four parameterless calls to it by
 * reflection. The static constructor runs once, before first use, and places the proxy DLL next to
 * this assembly. It compiles the DLL when it is missing, or when the template beside the host
 * executable is newer than the DLL. Compiling fills three placeholders in the template text. The
 * DLL is then loaded, four methods are looked up by name, and one shared proxy instance is
 * created. The public methods invoke those stored methods on that instance and discard any result.
 */
using System;
using System.Reflection;

namespace Subassembly
{
	class RStO12_Zeile_2_Tafel_4_V2020_1
	{
		/// <summary>
		/// Shared by every instance of this class; stays null until InitializeMethods succeeds.
		/// </summary>
		private static object _subassemblyProxy;
		private static MethodInfo _DrawMethod;
		private static MethodInfo _GetLogicalNamesMethod;
		private static MethodInfo _GetInputParametersMethod;
		private static MethodInfo _GetOutputParametersMethod;
		static RStO12_Zeile_2_Tafel_4_V2020_1()
		{
			_subassemblyProxy = null;
			_DrawMethod = null;
			_GetLogicalNamesMethod = null;
			_GetInputParametersMethod = null;
			_GetOutputParametersMethod = null;
			
			string currentDirectory = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
			string dllFile = System.IO.Path.Combine(currentDirectory, "f33ffb271ddb4536bb6ed1014af1fd4a_Proxy.dll");
			
			string templateDirectory = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
			string templateFile = System.IO.Path.Combine(templateDirectory, "ProxyDllTemplate.tpl");
			// Example: a DLL written before the template was last changed is rebuilt, while a DLL
			// present with no template is kept as is.
			bool fCompile = false;
			
			if (System.IO.File.Exists(dllFile) == false)
				fCompile = true;
			else
			{
				if (System.IO.File.Exists(templateFile))
				{
					System.DateTime dllFileWriteTime = System.IO.File.GetLastWriteTime(dllFile);
					System.DateTime tplFileWriteTime = System.IO.File.GetLastWriteTime(templateFile);
					if (dllFileWriteTime < tplFileWriteTime)
						fCompile = true;
				}
				else
					fCompile = false;
			}
			
			if (fCompile == true)
			{
				// When the DLL is missing this runs even if the template is absent, and
				// ReadAllText then throws out of the static constructor.
				string templateContent = System.IO.File.ReadAllText(templateFile);
				string codeCS = templateContent.Replace("%SubassemblyClassName_Proxy%", "RStO12_Zeile_2_Tafel_4_V2020_1");
				codeCS = codeCS.Replace("%XamlFileName_Proxy%", "f33ffb271ddb4536bb6ed1014af1fd4a");
				codeCS = codeCS.Replace("%Version_Proxy%", "13.0.1361.0");
			
				string[] referenceLibs = new string[] { "System.Windows.Forms.dll", "Microsoft.CSharp.dll", "System.dll" };
				
				// In case the file already exists.
				if (System.IO.File.Exists(dllFile) == true)
					System.IO.File.Delete(dllFile);
				CompileCodes(codeCS, referenceLibs, dllFile);
			}
	
			InitializeMethods(dllFile);
		}
		private static void InitializeMethods(string dllFile)
		{
			// Any failure in loading, type lookup or construction is caught here, so the method
			// fields and the instance can stay null.
			try
			{
				System.Reflection.Assembly asm =  System.Reflection.Assembly.LoadFrom(dllFile);
				System.Type mytype = asm.GetType("Autodesk.SubassemblyComposer.CivilRuntime.RStO12_Zeile_2_Tafel_4_V2020_1", true);
	
				_DrawMethod = mytype.GetMethod("Draw");
				_GetLogicalNamesMethod = mytype.GetMethod("GetLogicalNames");
				_GetInputParametersMethod = mytype.GetMethod("GetInputParameters");
				_GetOutputParametersMethod = mytype.GetMethod("GetOutputParameters");
			
				_subassemblyProxy = Activator.CreateInstance(mytype);
	
			}
			catch(Exception)
			{}
		}
		
		private static void CompileCodes(string sourceCodes, string[] assembliesReferenced, string outputDLLPath)
		{
			// The third argument requests debug information; with GenerateExecutable false the
			// output is a library at outputDLLPath.
			var cp = new System.CodeDom.Compiler.CompilerParameters(assembliesReferenced, outputDLLPath, true);
			cp.GenerateExecutable = false;
			using (var cc = new Microsoft.CSharp.CSharpCodeProvider())
			{
				var cr = cc.CompileAssemblyFromSource(cp, new string[] { sourceCodes });
				// A thrown exception leaves the static constructor, so the runtime reports it as a
				// TypeInitializationException on first use of the class.
				if (cr.Errors.HasErrors)
					throw new ApplicationException("Failed to compile assembly from source!" + cr.Errors.ToString());
			}
		}
		
		public void Draw()
		{
			// A null argument array suits the parameterless proxy method; whatever it returns is
			// ignored.
			_DrawMethod.Invoke(_subassemblyProxy, null);
		}
		public void GetLogicalNames()
		{
			_GetLogicalNamesMethod.Invoke(_subassemblyProxy, null);
		}
		
		public void GetOutputParameters()
		{
			_GetOutputParametersMethod.Invoke(_subassemblyProxy, null);
		}
		
		public void GetInputParameters()
		{
			_GetInputParametersMethod.Invoke(_subassemblyProxy, null);
		}
	}
}
