/*
 * No-op ITransaction: Commit, Rollback, End and Dispose have empty bodies. IsActive starts true
 * and changes only through its public setter.
 */
using System;
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	public class DummyTransaction : ITransaction, IDisposable
	{
		#region Constructors (1)

		public DummyTransaction()
		{
			IsActive = true;
		}
		#endregion Constructors

		#region ITransaction Members

		public void Dispose()
		{
		}

		public bool IsActive { get; set; }
		public void Commit() 
		{
		}

		public void Rollback()
		{
		}

		public void End(bool commit)
		{
		}

		#endregion
	}
}
