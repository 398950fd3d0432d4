/// <summary>
/// Two connection kinds: a plain connection, or one that modifies a node.
/// </summary>
public enum ConnectionType
{
	Connection,
	ModifyNode
}
