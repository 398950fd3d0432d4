// Stand-in for Unity's Light, LightShadows, LensFlare and Projector (engine stand-in): settings kept, nothing lit.
namespace UnityEngine
{
	public enum LightShadows
	{
		None,
		Hard,
		Soft
	}

	public class Light : Behaviour
	{
		private float _intensity = 1f;
		private LightShadows _shadows = LightShadows.None;
		private Texture _cookie;

		public float intensity { get { return _intensity; } set { _intensity = value; } }
		public LightShadows shadows { get { return _shadows; } set { _shadows = value; } }
		public Texture cookie { get { return _cookie; } set { _cookie = value; } }
	}

	/// <summary>
	/// Unity's LensFlare has brightness, color and flare settings; this stub has none.
	/// </summary>
	public class LensFlare : Behaviour
	{
	}

	public class Projector : Behaviour
	{
		private float _farClipPlane = 100f;

		public float farClipPlane { get { return _farClipPlane; } set { _farClipPlane = value; } }
	}
}
