// Stand-in for Unity's Terrain, TerrainData and SplatPrototype (engine stand-in): a flat terrain at its
// object's height, 2000 x 600 x 2000 like a new Unity terrain; its TerrainCollider is the matching flat box.
namespace UnityEngine
{
	public class SplatPrototype
	{
		private Texture2D _texture;
		private Vector2 _tileSize = new Vector2(15f, 15f);

		public Texture2D texture { get { return _texture; } set { _texture = value; } }
		public Vector2 tileSize { get { return _tileSize; } set { _tileSize = value; } }
	}

	public class TerrainData : Object
	{
		private Vector3 _size = new Vector3(2000f, 600f, 2000f);
		private SplatPrototype[] _splatPrototypes = new SplatPrototype[0];

		public Vector3 size { get { return _size; } set { _size = value; } }

		// Copies both ways, as in Unity: a change counts once the array is set back.
		public SplatPrototype[] splatPrototypes
		{
			get { return Copy(_splatPrototypes); }
			set { _splatPrototypes = Copy(value); }
		}

		private static SplatPrototype[] Copy(SplatPrototype[] source)
		{
			if (source == null)
				return new SplatPrototype[0];
			SplatPrototype[] result = new SplatPrototype[source.Length];
			for (int i = 0; i < source.Length; i++)
			{
				if (source[i] == null)
					continue;
				result[i] = new SplatPrototype();
				result[i].texture = source[i].texture;
				result[i].tileSize = source[i].tileSize;
			}
			return result;
		}
	}

	public class Terrain : Behaviour
	{
		private TerrainData _terrainData;
		private bool _castShadows = true;

		public TerrainData terrainData
		{
			get
			{
				if (_terrainData == null)
					_terrainData = new TerrainData();
				return _terrainData;
			}
			set { _terrainData = value; }
		}

		public bool castShadows { get { return _castShadows; } set { _castShadows = value; } }

		// Height of the ground under the point, from the terrain's own height: always 0 here.
		public float SampleHeight(Vector3 worldPosition)
		{
			return 0f;
		}
	}
}
