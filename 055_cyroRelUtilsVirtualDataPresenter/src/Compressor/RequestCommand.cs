/*
 * Commands a compressed request can carry, one for each data-provider operation; EnumMember puts
 * each value into the data contract.
 */
using System.Runtime.Serialization;

namespace cyroRel.Utils.VirtualDataPresenter.Compressor;

[DataContract]
public enum RequestCommand
{
	[EnumMember]
	GetPage = 1,

	[EnumMember]
	GetCount = 2,

	[EnumMember]
	GetSchema = 3,

	[EnumMember]
	GetPositionForSelect = 4,

	[EnumMember]
	ResetCache = 5,
}
