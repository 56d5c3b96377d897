/*
 * Process plus a state field; copying from a plain Process leaves State at its default value.
 */
namespace update.Crm.Core.Contracts;
public class ProcessAndState : Process
{
	public ProcessState State;

	public ProcessAndState()
	{
	}

	public ProcessAndState(Process process)
		: base(process)
	{
	}

	/// <summary>
	/// A ProcessAndState argument picks this overload, so State is copied too; a null argument
	/// throws in the base constructor first.
	/// </summary>
	public ProcessAndState(ProcessAndState process)
		: base(process)
	{
		State = process.State;
	}
}
