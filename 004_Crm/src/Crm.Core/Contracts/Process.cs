using System;
using System.Diagnostics.CodeAnalysis;
using update.Lib.Contracts.Annotations;

namespace update.Crm.Core.Contracts;
/// <summary>
/// A process, unique by its numberic id, suitable as organizer block.
/// </summary>
public class Process
{
	/// <summary>
	/// what follows in the hierarchy
	/// </summary>
	public string[] ChildIds;

	public string Id;

	public string Label;

	/// <summary>
	/// where it came from
	/// </summary>
	public string ParentId;

	/// <summary>
	/// process id
	/// </summary>
	public string ProcessId;

	/// <summary>
	/// Any vertical unit assocated with this processid.
	/// </summary>
	public VerticalTypes Verticals;

	/// <summary>
	/// Initializes a new instance of the <see cref="Process"/> class.
	/// </summary>
	public Process()
	{ }

	/// <summary>
	/// Initializes a new instance of the <see cref="Process"/> class.
	/// </summary>
	/// <param name="process">
	/// The process.
	/// </param>
	public Process([NotNull] Process process)
	{
		// NotNull is only an annotation; this check enforces it at runtime.
		if (process == null)
		{
			throw new ArgumentNullException("process");
		}

		// This is a shallow copy: ChildIds stays the same array, so changing its elements affects
		// both processes.
		ChildIds = process.ChildIds;
		Id = process.Id;
		Label = process.Label;
		ParentId = process.ParentId;
		ProcessId = process.ProcessId;
		Verticals = process.Verticals;
	}
}
