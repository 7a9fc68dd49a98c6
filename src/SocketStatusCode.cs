/// <summary>
/// Socket result status: SUCCESS is 0 and FAIL is 1.
/// </summary>
public enum SocketStatusCode{
	SUCCESS,FAIL
}
