/*
 * Wraps a Type as a field tagged with a base type, and converts implicitly to and from Type.
 */
using System;

namespace FullInspector {
    public class TypeSpecifier<TBaseType> {
        public Type Type;

        public TypeSpecifier() {
        }

        public TypeSpecifier(Type type) {
            Type = type;
        }

        public static implicit operator Type(TypeSpecifier<TBaseType> specifier) {
            return specifier.Type;
        }

        public static implicit operator TypeSpecifier<TBaseType>(Type type) {
            return new TypeSpecifier<TBaseType> {
                Type = type
            };
        }

        public override bool Equals(object obj) {
            var other = obj as TypeSpecifier<TBaseType>;
            // Two specifiers are equal only if they wrap the same Type object, and two empty
            // specifiers count as equal.
            return other != null && ReferenceEquals(Type, other.Type);
        }

        public override int GetHashCode() {
            // This needs Type to be set, since it calls GetHashCode on the wrapped Type.
            return Type.GetHashCode();
        }
    }
}
