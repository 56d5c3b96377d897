/*
 * One history entry for a record: the rep, the machine, the module, a timestamp, a version, the
 * access mode used and the changed fields.
 */
using System;
using System.Collections.Generic;

namespace update.Crm.Core.Contracts;
public class RecordHistoryItem
{
	public ICollection<RecordHistoryField> Fields;
	public int Id;
	public string MachineLoginName;
	public string MachineName;
	public ApplicationType Module;
	public string ModuleName;
	public int RepId;
	public string RepName;
	public long Timestamp;
	public int Version;
	public bool Visible;
	public AccessMode Mode;
}
