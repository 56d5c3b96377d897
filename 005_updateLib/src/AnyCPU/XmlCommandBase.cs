/*
 * Base for RSA key commands: subclasses implement Execute and call CreateAlgorithm, which builds
 * CSP parameters from KeyName and the two store flags and opens an RSACryptoServiceProvider on
 * that key container. Two Windows key-set errors become a BusinessLogicException whose message
 * names the container and the current user. Any other cryptographic failure propagates unchanged.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Security.Principal;
using update.Lib.Contracts;
using update.Lib.Contracts.Exceptions;


namespace update.Lib.Cryptography
{
	public abstract class XmlCommandBase : ICommand
	{
		public abstract void Execute();

		/// <summary>
		/// With these defaults, a new command opens an already existing container in the machine
		/// key store unless a caller clears the flags.
		/// </summary>
		protected XmlCommandBase()
		{
			UseMachineKeyStore = true;
			UseExistingKey = true;
		}

		public string KeyName { get; set; }
		public RSA Algorithm { get; set; }

		public bool UseMachineKeyStore { get; set; }
		public bool UseExistingKey { get; set; }

		protected virtual CspParameters CreateProviderParameters()
		{
			// NoPrompt is always set, and the two optional flags are OR-ed onto it.
			CspParameters cp = new CspParameters()
			{
				Flags = CspProviderFlags.NoPrompt,
				KeyContainerName = KeyName,
			};
			if (UseMachineKeyStore)
				cp.Flags |= CspProviderFlags.UseMachineKeyStore;
			if (UseExistingKey)
				cp.Flags |= CspProviderFlags.UseExistingKey;

			return cp;
		}

		protected RSA CreateAlgorithm()
		{
			// This is declared outside the try so the catch can read the container name; it stays
			// null only if CreateProviderParameters itself throws.
			CspParameters cp = null;
			try
			{
				cp = CreateProviderParameters();
				return new RSACryptoServiceProvider(cp);
			}

			catch (CryptographicException ex)
			{
				const uint NTE_BAD_KEYSET = 0x80090016;
				if (unchecked((uint)ex.HResult) == NTE_BAD_KEYSET)
				{
					if (cp != null)
					{
						WindowsIdentity wi = WindowsIdentity.GetCurrent();
						string user = wi == null ? Environment.UserName : wi.Name;
						const string prompt = "Cryptographic key '{0}' does not exist or is inaccessible!\nPlease make sure that the key exists and user '{1}' has access to it.";
						string message = string.Format(CultureInfo.InvariantCulture, prompt, cp.KeyContainerName, user);
						throw new BusinessLogicException(ErrorUids.Default.NotFound, message, ex);
					}
				}

				const uint NTE_EXISTS = 0x8009000F;
				if (unchecked((uint)ex.HResult) == NTE_EXISTS)
				{
					if (cp != null)
					{
						// An already-exists error is reported as access denied only when the
						// provider was asked to create the container; with UseExistingKey set, it
						// is rethrown as is.
						if ((cp.Flags & CspProviderFlags.UseExistingKey) == 0)
						{
							WindowsIdentity wi = WindowsIdentity.GetCurrent();
							string user = wi == null ? Environment.UserName : wi.Name;
							const string prompt = "Cryptographic key '{0}' is not inaccessible!\nPlease make sure user '{1}' has access to it.";
							string message = string.Format(CultureInfo.InvariantCulture, prompt, cp.KeyContainerName, user);
							throw new BusinessLogicException(ErrorUids.Default.AccessDenied, message, ex);
						}
					}
				}

				throw;
			}
		}
	}
}
