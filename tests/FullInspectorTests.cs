/*
 * Checks two FullInspector helpers without the game harness. tkTypeProxy casts each call's object
 * and context to the wrapped tkControl's types and returns its answers. TypeSpecifier converts to
 * and from Type and compares by the type it holds.
 */
using System;
using FullInspector;
using UnityEngine;
using Xunit;

public class FullInspectorTests {
	class Doubler : tkControl<int, string> {
		public override bool ShouldShow(int obj, string context, fiGraphMetadata metadata) { return obj > 0; }
		protected override int DoEdit(Rect rect, int obj, string context, fiGraphMetadata metadata) { return obj * 2; }
		/// <summary>
		/// Height is the context's length, so "ctx" gives 3 whatever the object.
		/// </summary>
		protected override float DoGetHeight(int obj, string context, fiGraphMetadata metadata) { return context.Length; }
	}

	[Fact]
	public void TypeProxyCastsThroughToTheWrappedControl() {
		var proxy = new tkTypeProxy<int, string, object, object>(new Doubler());
		Assert.Equal(6, proxy.Edit(new Rect(), 3, "ctx", null));
		Assert.Equal(3f, proxy.GetHeight(1, "ctx", null));
		Assert.False(proxy.ShouldShow(0, "ctx", null));
		Assert.Throws<InvalidCastException>(() => proxy.Edit(new Rect(), "3", "ctx", null));
	}

	[Fact]
	public void TypeSpecifierConvertsAndComparesByType() {
		TypeSpecifier<object> spec = typeof(string);
		Type back = spec;
		Assert.Equal(typeof(string), back);
		Assert.Equal(new TypeSpecifier<object>(typeof(string)), spec);
		Assert.NotEqual(new TypeSpecifier<object>(typeof(int)), spec);
	}
}
