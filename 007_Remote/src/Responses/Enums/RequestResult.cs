namespace Remote.Responses.Enums;

/// <summary>
/// Results for connection request operations
/// </summary>
public enum RequestResult
{
	/// <summary>No response found</summary>
	NoResponseFound,

	/// <summary>Request sent success and response received</summary>
	Success,

	/// <summary>Device with address undefined in send settings not found</summary>
	DriverDeviceNotFound,

	/// <summary> Operations Flow breaking/sequence was expected but was not found</summary>
	WrongSequence,

	/// <summary>Driver send operation error</summary>
	SendFailure,

	/// <summary>Driver receive operation error</summary>
	ReceiveFailure,

	/// <summary>Wrong password (ACCESS_BREACH) answer received</summary>
	WrongPassword,

	/// <summary> Wrong packaged checksum (CRC issue)</summary>
	CRC_Mismatch,

	/// <summary>Required parameter of packets not found in response</summary>
	RequiredParameterNotFound,

	/// <summary>Decryption of package failed</summary>
	DecryptionFailure,

	/// Expected result MUST not be empty (for table report)
	ExpectedDataMismatch,
}
