/*
 * Lets a control written for one value and context type stand in where another pair is expected.
 * ShouldShow, Edit and GetHeight are forwarded to the wrapped control, casting inputs to its types
 * and the edited result back.
 */
using UnityEngine;

namespace FullInspector {
    public class tkTypeProxy<TFrom, TContextFrom, TTo, TContextTo> : tkControl<TTo, TContextTo> {
        private tkControl<TFrom, TContextFrom> _control;

        public tkTypeProxy(tkControl<TFrom, TContextFrom> control) {
            _control = control;
        }

        /// <summary>
        /// Casting through object lets unrelated type parameters compile; a value of the wrong type
        /// throws InvalidCastException only at run time.
        /// </summary>
        private static T Cast<T>(object val) {
            return (T)val;
        }

        public override bool ShouldShow(TTo obj, TContextTo context, fiGraphMetadata metadata) {
            return _control.ShouldShow(Cast<TFrom>(obj), Cast<TContextFrom>(context), metadata);
        }

        protected override TTo DoEdit(Rect rect, TTo obj, TContextTo context, fiGraphMetadata metadata) {
            return Cast<TTo>(_control.Edit(rect, Cast<TFrom>(obj), Cast<TContextFrom>(context), metadata));
        }

        protected override float DoGetHeight(TTo obj, TContextTo context, fiGraphMetadata metadata) {
            return _control.GetHeight(Cast<TFrom>(obj), Cast<TContextFrom>(context), metadata);
        }
    }
}
