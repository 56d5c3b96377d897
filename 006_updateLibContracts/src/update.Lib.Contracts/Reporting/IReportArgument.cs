/*
 * A report argument's name and its default value as an object.
 */
namespace update.Lib.Contracts.Reporting
{
    public interface IReportArgument
    {
        string Name { get; }

        object DefaultValue { get; }
    }
}
