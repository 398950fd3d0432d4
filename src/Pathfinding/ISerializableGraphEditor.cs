using UnityEngine;
using Pathfinding;

namespace Pathfinding {
	/** Simple interface for serializing graph editor settings. */
	public interface ISerializableGraphEditor {
		void SerializeSettings (NavGraph target, AstarSerializer serializer);
		
		/// <summary>
		/// Counterpart of SerializeSettings; keep the two in step when settings change.
		/// </summary>
		void DeSerializeSettings (NavGraph target, AstarSerializer serializer);
	}
}
