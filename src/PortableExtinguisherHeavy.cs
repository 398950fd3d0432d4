/*
 * A concrete heavy portable extinguisher that adds nothing to PortableExtinguisherBase.
 */
using UnityEngine;

public class PortableExtinguisherHeavy : PortableExtinguisherBase {
}
