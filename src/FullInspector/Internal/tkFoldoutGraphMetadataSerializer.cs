/*
 * Foldout state kept as graph metadata, with the storage component, serializer and provider types
 * that connect it to persistent editor storage.
 */
using UnityEngine;

namespace FullInspector.Internal {
    [System.Serializable]
    public class tkFoldoutMetadata : IGraphMetadataItemPersistent {
        public bool IsExpanded;

        /// <summary>
        /// Only collapsed entries are written out; expanded ones are skipped when serializing.
        /// </summary>
        bool IGraphMetadataItemPersistent.ShouldSerialize() {
            return !IsExpanded;
        }
    }

    /// <summary>
    /// An empty menu path keeps this component out of the Add Component menu.
    /// </summary>
    [AddComponentMenu("")]
    public class tkFoldoutMetadataStorageComponent : fiBaseStorageComponent<tkFoldoutGraphMetadataSerializer> {
    }

    [System.Serializable]
    public class tkFoldoutGraphMetadataSerializer : fiGraphMetadataSerializer<tkFoldoutMetadata> {
    }

    public class tkFoldoutMetadataProvider : fiPersistentEditorStorageMetadataProvider<tkFoldoutMetadata, tkFoldoutGraphMetadataSerializer> {
    }
}
