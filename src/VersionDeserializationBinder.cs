using System.Reflection;
using System.Runtime.Serialization;

public sealed class VersionDeserializationBinder : SerializationBinder 
{
	public override System.Type BindToType(string assemblyName, string typeName)
	{
		if (!string.IsNullOrEmpty(assemblyName) && !string.IsNullOrEmpty(typeName)) 
		{
			System.Type typeToDeserialize = null;

			// For each assemblyName/typeName that you want to deserialize to
			// a different type, set typeToDeserialize to the desired type.
			assemblyName = Assembly.GetExecutingAssembly().FullName;

			// The following line of code returns the type.
			typeToDeserialize = System.Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));

			return typeToDeserialize;
		}
		return null;
	}
}
