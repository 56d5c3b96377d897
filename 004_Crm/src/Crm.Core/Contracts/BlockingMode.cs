/*
 * Two-valued mode; explicit values fix Synchronized at 0 and NotSynchronized at 1.
 */
namespace update.Crm.Core.Contracts;
public enum BlockingMode
{
	Synchronized = 0,

	NotSynchronized = 1
}
