/*
 * Reports FullSerializerMetadata both as the default serializer provider and as the only loaded
 * one.
 */
using System;

namespace FullInspector.Internal {
    public class fiLoadedSerializers : fiILoadedSerializers {
        public Type DefaultSerializerProvider {
            get {
                return typeof(FullInspector.Serializers.FullSerializer.FullSerializerMetadata);
            }
        }

        public Type[] AllLoadedSerializerProviders {
            get {
                // A new array is built on each read, so a caller that edits it changes no other
                // caller's copy.
                return new Type[] {
                    typeof(FullInspector.Serializers.FullSerializer.FullSerializerMetadata)
                };
            }
        }
    }
}
