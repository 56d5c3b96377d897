/*
 * Holds one settable integer, the next state.
 */
namespace update.Lib.Web.Css
{
	internal class StateMachineContext
	{
		#region Properties

		public int NextState { get; set; }

		#endregion
	}
}
