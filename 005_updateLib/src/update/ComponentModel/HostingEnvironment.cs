/*
 * Holds one process-wide hosting environment in Current, guarded by a lock on the
 * HostingEnvironment type. Create returns the existing environment or builds one through a
 * factory. It hooks the environment's Disposed event, publishes it and initializes it if needed.
 * Dispose and the Disposed handler both clear Current, so disposing the environment directly also
 * frees the slot. Errors from construction or initialization pass through BuildSetupError. That
 * method wraps them in a SetupException when validating the application folder finds error-level
 * issues.
 */
using System;
using System.Linq;
using update.Lib.Contracts;
using update.Lib.Contracts.Hosting;
using update.Lib.Contracts.Setup;
using update.Lib.Contracts.Services;
using update.Lib.Setup;
using update.Lib.Logging;

namespace update.Lib.ComponentModel
{
    public static class HostingEnvironment
    {
        public static IHostingEnvironment Current { get; private set; }

        public static IHostingEnvironment Create()
        {
            return Create(() => new DefaultHostingEnvironment());
        }

        public static IHostingEnvironment Create(string name)
        {
            // If an environment already exists, the name is ignored and the existing one is
            // returned.
            return Create(() => new DefaultHostingEnvironment { Name = name });
        }

        public static IHostingEnvironment Create(Func<IHostingEnvironment> creator)
        {
            lock (typeof(HostingEnvironment))
            {
                IHostingEnvironment environment = Current;
                if (environment != null)
                {
                    return environment;
                }

                try
                {
                    environment = creator();
                }
                catch (Exception ex)
                {
                    throw BuildSetupError(ex);
                }

                try
                {
                    environment.Disposed += OnDisposed;
                    // Current is set before Init runs, so code called during initialization can
                    // already see the environment.
                    Current = environment;

                    if (!environment.IsInitialized)
                    {
                        (environment as IInitable)?.Init(null);
                    }
                    Assumes.IsTrue(environment.IsInitialized);
                }
                catch (Exception ex)
                {
                    // Any exception from the event hookup, Init or the check above disposes the
                    // half-built environment before the error is rethrown.
                    environment.Dispose();
                    throw BuildSetupError(ex);
                }

                return environment;
            }
        }

        public static void Dispose()
        {
            lock (typeof(HostingEnvironment))
            {
                IHostingEnvironment environment = Current;
                if (environment == null)
                {
                    return;
                }

                environment.Dispose();
                Current = null;
            }
        }

        private static void OnDisposed(object sender, EventArgs e)
        {
            var environment = (IHostingEnvironment)sender;
            // The handler detaches itself first, so it runs at most once per environment.
            environment.Disposed -= OnDisposed;
            lock (typeof(HostingEnvironment))
            {
                // Current is cleared only if it still refers to the disposed environment, which
                // leaves a newer one in place.
                if (Current == environment)
                {
                    Current = null;
                }
            }
        }

        private static Exception BuildSetupError(Exception error)
        {
            try
            {
                string path = AppDomain.CurrentDomain.BaseDirectory;
                var issues = SetupValidator.Validate(path);
                // An issue counts when it is not Off and its numeric severity is at most that of
                // Error.
                bool hasError = issues.Any(i => i.Severity != Severity.Off && (int)i.Severity <= (int)Severity.Error);
                if (hasError)
                {
                    // Issues derived from the original exception are placed ahead of the
                    // validation issues.
                    issues = SetupValidator.ToSetupIssues(error).Concat(issues).ToList();
                    return new SetupException("The hosting environment failed to start! Check your setup and settings.", issues, error);
                }
            }
            catch (SetupException)
            {
                // A SetupException raised during validation is rethrown unchanged instead of being
                // logged.
                throw;
            }
            catch(Exception ex)
            {
                Log.Current.Error(LogFacilities.Default, "Error occured while executing method 'BuildSetupError'", ex);
            }
            // The original exception is returned when validation finds no error-level issue or
            // validation itself failed.
            return error;
        }
    }
}
