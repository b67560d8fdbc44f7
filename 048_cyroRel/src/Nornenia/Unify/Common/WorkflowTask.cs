/*
 * A workflow task record carried over both data-contract and protobuf serialization. The same
 * public fields take part in both. Each field's ProtoMember number is its identity on the protobuf
 * wire. The two obsolete fields take part only in data-contract serialization.
 */
using ProtoBuf;
using System;
using System.Runtime.Serialization;

namespace Nornenia.Unify.Common;

[DataContract]
[ProtoContract]
public class WorkflowTask
{
	/// <summary>
	/// Every string and DateTime field goes through ToStringEx. The long fields CaseId and Id are
	/// written directly.
	/// </summary>
	public override string ToString() => $"{nameof(WorkflowTask)}: ActivatorName='{ActivatorName.ToStringEx()}', ApplicationName='{ApplicationName.ToStringEx()}', CaseCreatorUserName='{CaseCreatorUserName.ToStringEx()}', CaseDescription='{CaseDescription.ToStringEx()}', CaseId='{CaseId}', CaseName='{CaseName.ToStringEx()}', CasePriority='{CasePriority.ToStringEx()}',  CaseStartTimestamp='{CaseStartTimestamp.ToStringEx()}', CaseState='{CaseState.ToStringEx()}', Description='{Description.ToStringEx()}', DisplayDescriptionTemplate='{DisplayDescriptionTemplate.ToStringEx()}', ExpirePriority='{ExpirePriority.ToStringEx()}', FullRequestPath='{FullRequestPath.ToStringEx()}', Id='{Id}', ExpiryTimeStamp='{ExpiryTimeStamp.ToStringEx()}', Name='{Name.ToStringEx()}', Priority='{Priority.ToStringEx()}', StartTimeStamp='{StartTimeStamp.ToStringEx()}', State='{State.ToStringEx()}', WorkerFullName='{WorkerFullName.ToStringEx()}', WorkerUserName='{WorkerUserName.ToStringEx()}'";

	/// <summary>
	/// ProtoMember numbers must stay unique and unchanged. Renumbering a field makes existing
	/// protobuf data decode into the wrong field or be skipped.
	/// </summary>
	[DataMember, ProtoMember(1)]
	public string ActivatorName;

	[DataMember, ProtoMember(2)]
	public string ApplicationName;

	[DataMember, ProtoMember(3)]
	public string CaseCreatorUserName;

	[DataMember, ProtoMember(4)]
	public string CaseDescription;

	[DataMember, ProtoMember(5)]
	public long CaseId;

	[DataMember, ProtoMember(6)]
	public string CaseName;

	[DataMember, ProtoMember(7)]
	public string CasePriority;

	[DataMember, ProtoMember(8)]
	public DateTime CaseStartTimestamp;

	[DataMember, ProtoMember(9)]
	public string CaseState;

	[DataMember, ProtoMember(10)]
	public string Description;

	[DataMember, ProtoMember(11)]
	public string DisplayDescriptionTemplate;

	[DataMember, ProtoMember(12)]
	public string ExpirePriority;

	[DataMember, ProtoMember(13)]
	public DateTime ExpiryTimeStamp;

	[DataMember, ProtoMember(14)]
	public string FullRequestPath;

	[DataMember, ProtoMember(15)]
	public long Id;

	[DataMember, ProtoMember(16)]
	public string Name;

	[DataMember, ProtoMember(17)]
	public string Priority;

	[DataMember, ProtoMember(18)]
	public DateTime StartTimeStamp;

	[DataMember, ProtoMember(19)]
	public string State;

	[DataMember, ProtoMember(20)]
	public string WorkerFullName;

	[DataMember, ProtoMember(21)]
	public string WorkerUserName;

	/// <summary>
	/// Marked obsolete as an error, so any code that uses it fails to compile. It has no
	/// ProtoMember, so protobuf ignores it.
	/// </summary>
	[Obsolete("Not supported anymore by Axon.ivy, will not be filled! Will be removed after 2021.1!", true)]
	[DataMember]
	public string CaseShowDetailLink;

	/// <summary>
	/// Same as the field above: obsolete as an error and handled only by data-contract
	/// serialization.
	/// </summary>
	[Obsolete("Not supported anymore by Axon.ivy, will not be filled! Will be removed after 2021.1!", true)]
	[DataMember]
	public bool IsExpired;
}
