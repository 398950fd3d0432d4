using UnityEngine;

namespace Pathfinding {
	/** Simple interface for serializing objects. */
	public interface ISerializableObject {
		void SerializeSettings (AstarSerializer serializer);
		/// <summary>
		/// Keep in step with SerializeSettings when fields are added or removed.
		/// </summary>
		void DeSerializeSettings (AstarSerializer serializer);
	}
}
