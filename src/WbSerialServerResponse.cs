/// <summary>
/// Serial server outcomes whose explicit codes 0 to 3 stay fixed even if members are reordered.
/// </summary>
public enum WbSerialServerResponse
{
	Success = 0,
	TooManyRegistrations = 1,
	InvalidSerial = 2,
	InternalError = 3
}
