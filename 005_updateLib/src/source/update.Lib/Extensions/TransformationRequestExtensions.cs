/*
 * Reads a transformation request's parameters as an object of type T, returning null when the
 * request has no parameters element and otherwise deserializing that element.
 */
using update.Lib.Contracts.Annotations;
using update.Lib.Contracts.Reporting;
using update.Lib.Xml;

namespace update.Lib.Extensions;

public static class TransformationRequestExtensions
{
  [CanBeNull]
  public static T GetParameters<T>(this ITransformationRequest request)
     where T : class
  {
    if (request.ParametersElement == null)
      return null;

    return request.ParametersElement.DeserializeFromElement<T>();
  }
}
