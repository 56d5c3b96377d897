using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Xml.XPath;

using update.Lib.Contracts.Hosting;
using update.Lib.Contracts.Services;

namespace update.Lib.ComponentModel {

	/// <summary>Base implementation for <see cref="IPlugIn"/>s.</summary>
	public class PlugInBase: IPlugIn, IDisposable {

		/// <summary>Gets the state of the plugin.</summary>
		/// <value>The <see cref="PlugInState"/>.</value>
		public PlugInState State { get; private set; }

		/// <summary>The <see cref="IServiceContainer"/> passed to <see cref="IPlugIn.Init(IServiceContainer, XPathNavigator)">Init</see>.</summary>
		protected IServiceContainer Services { get; private set; }

		/// <summary>Constructs the instances.</summary>
		public PlugInBase() {
			this.State = PlugInState.Created;
			this.Services = null;
		}

		void IPlugIn.Init(IServiceContainer services, XPathNavigator settingsNavigator) {
			// Init is accepted only once, straight after construction.
			if (this.State != PlugInState.Created) throw this.Exception(PlugInState.Initialized);
			this.Services = services;
			this.Init(settingsNavigator);
			// State advances only after the override returns; if Init throws, State stays Created
			// and a later Init is accepted again.
			this.State = PlugInState.Initialized;
		}

		void IPlugIn.Load() {
			// Load requires a completed Init and is accepted only once.
			if (this.State != PlugInState.Initialized) throw this.Exception(PlugInState.Loaded);
			this.Load();
			this.State = PlugInState.Loaded;
		}


		/// <summary>Releases all ressources used by the <see cref="PlugInBase"/>.</summary>
		[SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "alternative call structure would be much uglier")]
		public void Dispose() {
			this.OnDispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>Releases unmanaged ressources and optionally disposes of managed ressources.</summary>
		/// <param name="isDisposing"><c>true</c> to release all ressources; <c>false</c> to free unmanaged ressources only.</param>
		protected void OnDispose(bool isDisposing) {
			// Repeated Dispose calls return here, so the override runs again only if an earlier
			// run threw before State became Disposed.
			if (this.State == PlugInState.Disposed) return;

			// The override runs while Services is still set, so cleanup code can use the services;
			// they are cleared only afterwards.
			this.Dispose(isDisposing);
			this.Services = null;
			this.State = PlugInState.Disposed;
		}

		protected virtual void Init(XPathNavigator settingsNavigator) {
		}

		protected virtual void Load() {
		}

		/// <summary>Releases unmanaged ressources and optionally disposes of managed ressources.</summary>
		/// <param name="isDisposing"><c>true</c> to release all ressources; <c>false</c> to free unmanaged ressources only.</param>
		protected virtual void Dispose(bool isDisposing) {
		}

		private InvalidOperationException Exception(PlugInState to) {
			return new InvalidOperationException(string.Format("The plugin {0} can not be {1} because its current state is '{2}'", this.GetType().FullName, to.ToString().ToLower(CultureInfo.CurrentCulture), this.State));
		}
	}
}
