/// <summary>
/// Explicit values; keep them unchanged, as they identify the server's answers.
/// </summary>
public enum WbSerialServerResponse
{
	OK = 0,
	TooManyRegistrations = 1,
	InvalidSerial = 2,
	InternalError = 3
}
