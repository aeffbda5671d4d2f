/*
 * Non-generic aliases that tie the behaviour, scriptable object and shared instance bases to
 * FullSerializerSerializer.
 */
namespace FullInspector {
    public abstract class BaseBehavior : BaseBehavior<FullSerializerSerializer> {
    }

    public abstract class BaseScriptableObject : BaseScriptableObject<FullSerializerSerializer> {
    }

    public abstract class SharedInstance<T> : SharedInstance<T, FullSerializerSerializer> {
    }
}
