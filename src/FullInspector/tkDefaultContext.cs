/*
 * A default context that carries a GUIContent label, and tk<T> as shorthand using it.
 */
using UnityEngine;

namespace FullInspector {
    public class tkDefaultContext : tkContextLabelRequest {
        public GUIContent Label {
            get;
            set;
        }
    }

    public class tk<T> : tk<T, tkDefaultContext> {
    }
}
