/*
 * Convenience wrappers over IProcessService that register and look up processes by string id.
 * AsProcess wraps an async operation in an AsyncProcess with a fresh GUID id and registers it
 * under that same id with ServiceScope.None. The CreateProcess overloads fill in ServiceScope.None
 * or turn a type into a ServiceId, and TryGetProcess casts the looked-up process to the requested
 * type.
 */
using System;

using update.Lib.Contracts;
using update.Lib.Contracts.Services;
using update.Lib.Threading;

namespace update.Lib.Extensions;

/// <summary>
/// Provides extensions for process services.
/// </summary>
public static class ProcessServiceExtensions
{
  /// <summary>
  /// Creates a new <see cref="AsyncProcess"/> instance using the specified <paramref name="asyncOperation"/>.
  /// </summary>
  /// <param name="asyncOperation">The async operation.</param>
  public static AsyncProcess<T> AsProcess<T>(this IProcessService processes, IAsyncOperation<T> asyncOperation)
  {
    var processId = Guid.NewGuid().ToString();

    var process = new AsyncProcess<T>
    {
      AsyncOperation = asyncOperation,
      Id = processId,
    };

    processes.CreateProcess(processId, process, ServiceScope.None);

    return process;
  }

  public static void CreateProcess<T>(this IProcessService processService, string processId, ServiceScope scope)
    where T : class
  {
    processService.CreateProcess(processId, (ServiceId)typeof(T), scope);
  }

  public static void CreateProcess(this IProcessService processService, string processId, object instance)
  {
    processService.CreateProcess(processId, instance, ServiceScope.None);
  }

  public static void CreateProcess<T>(this IProcessService processService, string processId)
    where T : class
  {
    processService.CreateProcess(processId, (ServiceId)typeof(T), ServiceScope.None);
  }

  public static T TryGetProcess<T>(this IProcessService processService, string processId)
    where T : class
  {
    var process = processService.TryGetProcess(processId);

    // A plain cast: a process of another type throws InvalidCastException, while a null result
    // passes through as null.
    return (T)process;
  }
}
