// Stand-in for Unity's Space enum (engine stand-in): the frame Transform.Translate/Rotate work in.
namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}
}
