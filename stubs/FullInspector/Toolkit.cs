// Stand-in for the FullInspector asset: the inspector toolkit (tk) control types and the graph metadata types the project's editor code builds on.
using UnityEngine;

namespace FullInspector {
    /// <summary>
    /// Per-graph state handed to controls; no control here reads or writes it.
    /// </summary>
    public class fiGraphMetadata {
    }

    public interface tkIControl {
        void InitializeId(ref int nextId);
    }

    /// <summary>
    /// A context that can carry the label of the edited member.
    /// </summary>
    public interface tkContextLabelRequest {
        GUIContent Label { get; set; }
    }

    /// <summary>
    /// The toolkit namespace class: tk&lt;T&gt; narrows it to the default context.
    /// </summary>
    public class tk<T, TContext> {
    }

    /// <summary>
    /// A control that edits a T within a TContext. Edit and GetHeight run the subclass's DoEdit
    /// and DoGetHeight.
    /// </summary>
    public abstract class tkControl<T, TContext> : tkIControl {
        /// <summary>
        /// Takes the next id from the counter and advances it.
        /// </summary>
        public void InitializeId(ref int nextId) {
            nextId++;
        }

        public virtual bool ShouldShow(T obj, TContext context, fiGraphMetadata metadata) {
            return true;
        }

        public T Edit(Rect rect, T obj, TContext context, fiGraphMetadata metadata) {
            return DoEdit(rect, obj, context, metadata);
        }

        public float GetHeight(T obj, TContext context, fiGraphMetadata metadata) {
            return DoGetHeight(obj, context, metadata);
        }

        protected abstract T DoEdit(Rect rect, T obj, TContext context, fiGraphMetadata metadata);

        protected abstract float DoGetHeight(T obj, TContext context, fiGraphMetadata metadata);
    }

    /// <summary>
    /// A metadata item that may be written to storage; ShouldSerialize says whether it needs to be.
    /// </summary>
    public interface IGraphMetadataItemPersistent {
        bool ShouldSerialize();
    }
}

namespace FullInspector.Internal {
    /// <summary>
    /// A scene component that stores persistent metadata of type T.
    /// </summary>
    public class fiBaseStorageComponent<T> : MonoBehaviour {
    }

    /// <summary>
    /// Storage for persistent metadata items of type T.
    /// </summary>
    public class fiGraphMetadataSerializer<T> where T : IGraphMetadataItemPersistent {
    }

    /// <summary>
    /// Provides persistent metadata items T kept in storage of type TSerializer.
    /// </summary>
    public class fiPersistentEditorStorageMetadataProvider<T, TSerializer>
        where T : IGraphMetadataItemPersistent, new()
        where TSerializer : fiGraphMetadataSerializer<T>, new() {
    }
}
