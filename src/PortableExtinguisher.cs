/*
 * A concrete portable extinguisher that adds nothing to PortableExtinguisherBase.
 */
using UnityEngine;

public class PortableExtinguisher : PortableExtinguisherBase {
}
