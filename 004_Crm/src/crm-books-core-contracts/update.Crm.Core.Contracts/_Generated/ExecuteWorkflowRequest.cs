/*
 * ExecuteWorkflowRequest passes flags, a format name, parameters with an ID, a name and string
 * values, and the records to run on. ExecuteWorkflowResult returns the changed records, the
 * messages and the parameters, each as an IList that is null until filled.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	public class ExecuteWorkflowRequest
	{
		///<remarks />
		public ExecuteFlag Flags;

		/// <remarks />
		public string Format;

		/// <remarks />
		public ExecuteParameter[] Parameters;

		/// <remarks />
		public RecordReference[] Records;
	}

	/// <remarks />
	public class ExecuteWorkflowResult
	{
		/// <remarks />
		public IList<ExecuteRecord> ChangedRecords;

		/// <remarks />
		public IList<Message> Messages;

		/// <remarks />
		public IList<ExecuteParameter> Parameters;
	}
}
