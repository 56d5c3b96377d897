/*
 * Keeps one stack of cleanup handlers for the whole process and runs them when the application
 * domain unloads or the process exits. The static constructor creates the lock first and then the
 * singleton, whose constructor subscribes SingletonDomainUnload to both events. AddHandler pushes
 * each handler while holding the lock. The unload handler walks the stack under the same lock, so
 * handlers run from the most recently added to the first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Runtime.ConstrainedExecution; // PrePrepareMethodAttribute
using System.Security; // SecurityCriticalAttribute
using System.Security.Permissions; // PermissionSet

namespace CrtImplementationDetails
{
	internal class ModuleUninitializer : Stack
	{
		private static object @lock;

		internal static ModuleUninitializer _ModuleUninitializer;

		[SecuritySafeCritical]
		internal void AddHandler(EventHandler handler)
		{
			bool lockTaken = false;
			try
			{
				RuntimeHelpers.PrepareConstrainedRegions();
				Monitor.Enter(@lock, ref lockTaken);
				// The handler is prepared now, so calling it later during unload does not first
				// have to compile it.
				RuntimeHelpers.PrepareDelegate(handler);
				Push(handler);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(@lock);
				}
			}
		}

		[SecurityCritical]
		static ModuleUninitializer()
		{
			// The lock must exist before the singleton is built, because AddHandler and the unload
			// handler both take it.
			@lock = new object();
			_ModuleUninitializer = new ModuleUninitializer();
		}

		[SecuritySafeCritical]
		private ModuleUninitializer()
		{
			EventHandler eventHandler = new EventHandler(SingletonDomainUnload);
			AppDomain.CurrentDomain.DomainUnload += eventHandler;
			AppDomain.CurrentDomain.ProcessExit += eventHandler;
		}

		[PrePrepareMethod]
		[SecurityCritical]
		private void SingletonDomainUnload(object source, EventArgs arguments)
		{
			bool lockTaken = false;
			try
			{
				RuntimeHelpers.PrepareConstrainedRegions();
				Monitor.Enter(@lock, ref lockTaken);
				IEnumerator enumerator = GetEnumerator();
				try
				{
					// Enumerating a Stack yields the last pushed item first, so handlers run in
					// reverse order of registration.
					while (enumerator.MoveNext())
						((EventHandler)enumerator.Current)(source, arguments);
				}
				finally
				{
					IDisposable disposable;
					if ((disposable = (enumerator as IDisposable)) != null)
					{
						disposable.Dispose();
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(@lock);
				}
			}
		}
	}
}
