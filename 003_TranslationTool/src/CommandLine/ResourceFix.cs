using System;
using System.IO;
using System.Text;
using TranslationTool.Enums;
using Vestris.ResourceLib;
using Vestris.ResourceLib.Kernel32;

namespace TranslationTool.CommandLine {
	/// <summary>
	/// Copies a resource DLL and gives the dialog controls with id -1 ids of their own in the copy.
	/// </summary>
	public class ResourceFix {
		/// <summary>
		/// Returns Cancel when needFixIds is false: the copy is made, but the ids stay as they are.
		/// </summary>
		public static ExecutionResult FixIds(string source, string target, StringBuilder logInfo, bool needFixIds) {
			// Id range starts from 35000.
			ushort id = 35000;
			try {
				// Checks if source file path exists
				if(!File.Exists(source)) {
					throw new InvalidOperationException("Source file " + source + " doesn't exist");
				}

				// Checks if dest file path is existing. If yes, delete it.
				if(File.Exists(target)) {
					// File.Copy below does not overwrite, so an existing target has to be deleted
					// first.
					File.Delete(target);
				}

				// Create target directory
				Directory.CreateDirectory(Path.GetDirectoryName(target));
				
				// Copy source file to target, and resource ids will be fixed in target file.
				File.Copy(source, target);
				if(!needFixIds) {
					return ExecutionResult.Cancel;
				}
				using( ResourceInfo ri = new ResourceInfo( ) ) {
					ri.Load(target);
					foreach(DialogResource dialog in ri[ResourceTypes.RT_DIALOG]) {
						bool hit = false;
						foreach(DialogTemplateControlBase ls in dialog.Template.Controls) {
							if(ls is DialogExTemplateControl) {
								DialogExTemplateControl c = ls as DialogExTemplateControl;
								if(c.Id.ToString()== "-1") {
									// Pre-increment in both branches: the first control gets
									// 35001, the next 35002. One counter runs across all dialogs
									// of the DLL.
									c.Id = ++id;
									hit = true;
								}
							} else {
								DialogTemplateControl c = ls as DialogTemplateControl;
								if(c.Id.ToString() == "-1") {
									c.Id = (short)++id;
									hit = true;
								}
							}
						}
						// Save the resource with customized ids back to target file if any id is modified.
						if(hit) {
							// Only dialogs with a changed id are written back.
							dialog.SaveTo(target);
						}
					}
				}
			} catch(Exception ex) {
				logInfo.AppendLine(ex.Message);
				return ExecutionResult.Failure;
			}
			return  ExecutionResult.Success;
		}
	}
}
