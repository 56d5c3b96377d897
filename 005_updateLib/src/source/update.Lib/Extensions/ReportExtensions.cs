/*
 * Shortcuts on IReport: creating a transformation with no parameters, passed as a null element, or
 * with an object serialized to an XmlElement, and creating an argument that is also added to the
 * report's Arguments under its name.
 */
using System.Xml;

using update.Lib.Contracts.Reporting;
using update.Lib.Contracts.Services;
using update.Lib.Xml;

namespace update.Lib.Extensions;

public static class ReportExtensions
{
  public static IReportTransformation CreateTransformation(this IReport report, ServiceId serviceId)
  {
    return report.CreateTransformation(serviceId, (XmlElement)null);
  }

  public static IReportTransformation CreateTransformation(this IReport report, ServiceId serviceId, object parameters)
  {
    return report.CreateTransformation(serviceId, parameters.SerializeToElement());
  }

  public static IReportArgument AddArgument(this IReport report, string name, object defaultValue = null)
  {
    var argument = report.CreateArgument(name, defaultValue);

    report.Arguments.Add(name, argument);

    return argument;
  }
}
