using DAL.Enums;
using DAL.Models.Configuration;
using DAL.Models.StatusAndInfo;
using Remote.Drivers.Interfaces;
using Remote.Protocol.Interfaces;
using Remote.Protocol.Structure;
using Remote.Responses.Enums;
using System;
using System.Collections.Generic;

namespace Remote.Services.Interfaces;

/// <summary>
/// Service for communicate remote device
/// </summary>
public interface IRemoteService
{
	/// <summary>
	/// Is device connected to port (with protocol connect)
	/// </summary>
	/// <param name="driver">Send driver</param>
	/// <param name="password">Password</param>
	/// <param name="message">Out: prompt about connected</param>
	/// <returns><see cref="RequestResult"/> connection result</returns>
	RequestResult IsDeviceConnected(IRemoteDriver driver, string password, out string message);

	/// <summary>
	/// Is bootloader device connected to port
	/// </summary>
	/// <param name="driver">Send driver</param>
	/// <param name="data">Out: data array</param>
	/// <param name="message">Out: prompt about connected</param>
	/// <returns><see cref="RequestResult"/> connection result</returns>
	RequestResult IsBootloaderConnected(IRemoteDriver driver, out ushort[] data, out string message);

	/// <summary>
	/// Read device configuration
	/// </summary>
	/// <param name="driver">Send driver</param>
	/// <param name="devConfig">Out: device configuration</param>
	/// <param name="flasherInfo">Out: flasher info</param>
	/// <param name="messages">Out: information about parameters clarification</param>
	/// <returns><see cref="RequestResult"/> connection result</returns>
	RequestResult GetDeviceConfiguration(IRemoteDriver driver, out DeviceConfigurationModel devConfig, out ushort[] flasherInfo, out List<string> messages);

	/// <summary>
	/// Get device context information
	/// </summary>
	/// <param name="driver">Send driver</param>
	/// <param name="contextInfo">Out: Context information</param>
	/// <param name="messages">Out: information about parameters clarification</param>
	/// <returns><see cref="RequestResult"/> connection result</returns>
	RequestResult GetContextInfo(IRemoteDriver driver, out ContextInfoModel contextInfo, out List<string> messages);

	/// <summary>
	/// Get contexts from device
	/// </summary>
	/// <param name="driver">Send driver</param>
	/// <param name="types">Context types array</param>
	/// <param name="templates">Out: Context templates</param>
	/// <param name="messages">Out: information about parameters clarification</param>
	/// <returns><see cref="RequestResult"/> connection result</returns>
	RequestResult GetContext(IRemoteDriver driver, ConfigType[] types, out List<TemplateConfig> templates, out List<string> messages);

	/// <summary>
	/// Begin write of context (simply switch)
	/// </summary>
	/// <param name="driver">Send driver</param>
	/// <param name="templates">Context types array</param>
	/// <param name="message">Out: report information</param>
	/// <returns><see cref="RequestResult"/> connection result</returns>
	RequestResult BeginWrite(IRemoteDriver driver, List<TemplateConfig> templates, out string message);

	/// <summary>
	/// Ending context write (save)
	/// </summary>
	/// <param name="driver">Send driver</param>
	/// <param name="message">Out: report information</param>
	/// <returns><see cref="RequestResult"/> connection result</returns>
	RequestResult EndWrite(IRemoteDriver driver, out string message);

	/// <summary>
	/// Write item to device (file save routine)
	/// </summary>
	/// <param name="driver">Send driver</param>
	/// <param name="template">Write context</param>
	/// <param name="message">Out: report information</param>
	/// <returns><see cref="RequestResult"/> connection result</returns>
	RequestResult WriteContextItem(IRemoteDriver driver, TemplateConfig template, out string message);

	/// <summary>
	/// Read Dallaskey code from device connected
	/// </summary>
	/// <param name="driver">Send driver</param>
	/// <param name="keyCode">Out: Dallas key byte array</param>
	/// <param name="message">Out: report information</param>
	/// <returns><see cref="RequestResult"/> connection result</returns>
	RequestResult GetTmKey(IRemoteDriver driver, out byte[] keyCode, out string message);

	/// <summary>
	/// Set Key settings
	/// </summary>
	/// <param name="driver">Send driver</param>
	/// <param name="settings">Dallas key setup</param>
	/// <param name="message">Out: report information</param>
	/// <returns><see cref="RequestResult"/> connection result</returns>
	RequestResult SetTmSettings(IRemoteDriver driver, TouchMemorySettings settings, out string message);

	/// <summary>
	/// Get journal information
	/// </summary>
	/// <param name="driver">Send driver</param>
	/// <param name="data">Out: array of journal information</param>
	/// <param name="message">Out: report information</param>
	/// <returns><see cref="RequestResult"/> connection result</returns>
	RequestResult GetJournalInfo(IRemoteDriver driver, out ushort[] data, out string message);

	/// <summary>
	/// Get journal data for display
	/// </summary>
	/// <param name="driver">Send driver</param>
	/// <param name="offset">Offset</param>
	/// <param name="numOfMessages">Messages count</param>
	/// <param name="data">Out: array of requested messages</param>
	/// <param name="message">Out: report information</param>
	/// <returns><see cref="RequestResult"/> connection result</returns>
	RequestResult GetJournalData(IRemoteDriver driver, int offset, int numOfMessages, out ushort[] data, out string message);

	/// <summary>
	/// Get device information
	/// </summary>
	/// <param name="driver">Send driver</param>
	/// <param name="devInfo">Out: device information</param>
	/// <param name="message">Out: report information</param>
	/// <returns><see cref="RequestResult"/> connection result</returns>
	RequestResult GetDeviceInfo(IRemoteDriver driver, DeviceInfoModel devInfo, out string message);

	/// <summary>
	/// Sync device time
	/// </summary>
	/// <param name="driver">Send driver</param>
	/// <param name="dateTime">Date time to sync</param>
	/// <param name="message">Out: report information</param>
	/// <returns><see cref="RequestResult"/> connection result</returns>
	RequestResult SyncDateTime(IRemoteDriver driver, DateTime dateTime, out string message);

	/// <summary>
	/// Send reboot in loader command
	/// </summary>
	/// <param name="driver">Send driver</param>
	/// <param name="message">Out: report information</param>
	/// <returns><see cref="RequestResult"/> connection result</returns>
	RequestResult RebootToLoader(IRemoteDriver driver, out string message);

	/// <summary>
	/// Begin firmware update procedure
	/// </summary>
	/// <param name="driver">Send driver</param>
	/// <param name="data">Send data</param>
	/// <param name="answer">Out: Response data</param>
	/// <param name="message">Out: report information</param>
	/// <returns><see cref="RequestResult"/> connection result</returns>
	RequestResult BeginFirmwareUpdate(IRemoteDriver driver, byte[] data, out ushort[] answer, out string message);

	/// <summary>
	/// Send chunck to update firmware
	/// </summary>
	/// <returns><see cref="RequestResult"/> connection result</returns>
	RequestResult SendUpdateData(IRemoteDriver driver, byte[] data, out ushort[] answer, out string message);
}
