using DAL.Enums;
using DAL.Models.Configuration;
using Remote.Drivers.Interfaces;
using Remote.Protocol.Structure;
using Remote.Responses.Enums;
using System.Collections.Generic;

namespace Remote.Protocol.Interfaces;

/// <summary>
/// Device protocol service (interface)
/// </summary>
public interface IProtocolService
{
	//-----------------------------------------------------------------------------
	// Diagnostics
	//-----------------------------------------------------------------------------

	/// <summary>
	/// Make Ping<br/>
	/// Test connection and set function to debug mode
	/// </summary>
	/// <param name="driver">Driver for comm port</param>
	/// <param name="password">Password if any (base64 string) or NullOrEmpty</param>
	/// <param name="reportText">Out: report information</param>
	/// <returns><see cref="RequestResult"/> code</returns>
	RequestResult Ping(IRemoteDriver driver, string password, out string reportText);

	/// <summary>
	/// Request parameters from device
	/// </summary>
	/// <param name="driver">Driver for comm port</param>
	/// <param name="reqParameters">Request parameters</param>
	/// <param name="parameters">Out: response parameters</param>
	/// <param name="messages">Out: response messages</param>
	/// <returns><see cref="RequestResult"/> response code</returns>
	RequestResult RequestParameters(IRemoteDriver driver, ParameterStruct[] reqParameters, out ParameterStruct[] parameters, out List<string> messages);
}
