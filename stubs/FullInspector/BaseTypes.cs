// Stand-in for the FullInspector asset: the base classes and serializer types the project derives from (serialization itself is done by the UnityEngine stand-in's JSON populator).
using System;
using UnityEngine;

namespace FullInspector {
    /// <summary>
    /// The serializer FullInspector objects name as their type argument. Only a marker here.
    /// </summary>
    public class FullSerializerSerializer {
    }

    /// <summary>
    /// A plain class whose fields FullInspector serializes and shows.
    /// </summary>
    [Serializable]
    public class BaseObject {
    }

    public abstract class BaseBehavior<TSerializer> : MonoBehaviour {
    }

    public abstract class BaseScriptableObject<TSerializer> : ScriptableObject {
    }

    public abstract class SharedInstance<T, TSerializer> : BaseScriptableObject<TSerializer> {
    }
}

namespace FullInspector.Serializers.FullSerializer {
    /// <summary>
    /// Names FullSerializer among the loaded serializer providers.
    /// </summary>
    public class FullSerializerMetadata {
    }
}

namespace FullInspector.Internal {
    public interface fiILoadedSerializers {
        Type DefaultSerializerProvider { get; }
        Type[] AllLoadedSerializerProviders { get; }
    }
}
