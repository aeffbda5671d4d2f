/*
 * Holds a root control with a debug flag and a context object.
 */
namespace FullInspector {
    public class tkControlEditor {
        public bool Debug;
        public tkIControl Control;
        public object Context;

        public tkControlEditor(tkIControl control) : this(false, control) {
        }

        public tkControlEditor(bool debug, tkIControl control) {
            Debug = debug;
            Control = control;

            // Ids start at 0, and InitializeId advances the counter by reference as it assigns
            // them.
            int nextId = 0;
            control.InitializeId(ref nextId);
        }
    }
}
