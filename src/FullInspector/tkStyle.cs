/*
 * Base for styles, with paired Activate and Deactivate hooks on an object and its context.
 */
namespace FullInspector {
    public abstract class tkStyle<T, TContext> {
        public abstract void Activate(T obj, TContext context);
        public abstract void Deactivate(T obj, TContext context);
    }
}
