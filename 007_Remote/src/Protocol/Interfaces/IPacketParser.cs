using Remote.Protocol.Structure;
using System.Collections.Generic;
using Remote.Responses.Enums;

namespace Remote.Protocol.Interfaces;

/// <summary>
/// Provides interface for protocol packet parsers<br/>
/// </summary>
public interface IPacketParser
{
	/// <summary>
	/// Check is packet header attributes in input queue
	/// </summary>
	/// <param name="input">Queue of incoming bytes</param>
	/// <param name="header">Out: packet header</param>
	/// <returns><br/>
	///		True - packet find attributes<br/>
	///		False - search begin
	/// </returns>
	bool IsPacketExist(Queue<byte> input, out PacketHeader header);

	/// <summary>
	/// Msg processing. Get parameter (parameters) by IDs
	/// </summary>
	/// <param name="input">Queue of incoming bytes</param>
	/// <param name="parameters">Out: parameter (parameter list) from msg according request param</param>
	/// <returns>Result code of data processing</returns>
	RequestResult Parse(Queue<byte> input, out ParameterStruct[] parameters);
}
