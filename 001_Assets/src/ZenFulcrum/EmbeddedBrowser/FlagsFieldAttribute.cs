/*
 * An empty PropertyAttribute subclass that can mark serialized fields.
 */
using UnityEngine;

namespace ZenFulcrum.EmbeddedBrowser {
public class FlagsFieldAttribute : PropertyAttribute {

}

}
