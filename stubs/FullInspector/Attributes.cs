// Stand-in for the FullInspector asset: the inspector attributes the project puts on its members (editor-only hints, read by no runtime code).
using System;

namespace FullInspector {
    /// <summary>
    /// How an InspectorComment is drawn.
    /// </summary>
    public enum CommentType {
        None,
        Info,
        Warning
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class InspectorOrderAttribute : Attribute {
        public readonly double Order;

        public InspectorOrderAttribute(double order) {
            Order = order;
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class InspectorMarginAttribute : Attribute {
        public readonly int Margin;

        public InspectorMarginAttribute(int margin) {
            Margin = margin;
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class InspectorCommentAttribute : Attribute {
        public readonly CommentType Type;
        public readonly string Comment;

        public InspectorCommentAttribute(string comment) : this(CommentType.Info, comment) {
        }

        public InspectorCommentAttribute(CommentType type, string comment) {
            Type = type;
            Comment = comment;
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class InspectorHeaderAttribute : Attribute {
        public readonly string Header;

        public InspectorHeaderAttribute(string header) {
            Header = header;
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class InspectorNameAttribute : Attribute {
        public readonly string DisplayName;

        public InspectorNameAttribute(string displayName) {
            DisplayName = displayName;
        }
    }

    /// <summary>
    /// A member may sit in several categories, so the attribute may repeat.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method, AllowMultiple = true)]
    public sealed class InspectorCategoryAttribute : Attribute {
        public readonly string Category;

        public InspectorCategoryAttribute(string category) {
            Category = category;
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class InspectorTooltipAttribute : Attribute {
        public readonly string Tooltip;

        public InspectorTooltipAttribute(string tooltip) {
            Tooltip = tooltip;
        }
    }

    /// <summary>
    /// Shows the member only while the named bool member is true.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class InspectorShowIfAttribute : Attribute {
        public readonly string ConditionalMemberName;

        public InspectorShowIfAttribute(string conditionalMemberName) {
            ConditionalMemberName = conditionalMemberName;
        }
    }

    /// <summary>
    /// Hides the member while the named bool member is true.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class InspectorHideIfAttribute : Attribute {
        public readonly string ConditionalMemberName;

        public InspectorHideIfAttribute(string conditionalMemberName) {
            ConditionalMemberName = conditionalMemberName;
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class InspectorHidePrimaryAttribute : Attribute {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class InspectorDisabledAttribute : Attribute {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class InspectorDividerAttribute : Attribute {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class InspectorIndentAttribute : Attribute {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class InspectorRangeAttribute : Attribute {
        public readonly float Min;
        public readonly float Max;

        public InspectorRangeAttribute(float min, float max) {
            Min = min;
            Max = max;
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class InspectorButtonAttribute : Attribute {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class InspectorCollapsedFoldoutAttribute : Attribute {
    }

    /// <summary>
    /// Collections at least this long are shown a page at a time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class InspectorCollectionPagerAttribute : Attribute {
        public readonly int PageMinimumCollectionLength;

        public InspectorCollectionPagerAttribute(int pageMinimumCollectionLength) {
            PageMinimumCollectionLength = pageMinimumCollectionLength;
        }
    }

    /// <summary>
    /// Flags for the list editor; set by name in the attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class InspectorCollectionRotorzFlagsAttribute : Attribute {
        public bool DisableReordering;
        public bool HideAddButton;
        public bool HideRemoveButtons;
        public bool ShowIndices;
    }

    /// <summary>
    /// Shows a member the inspector would otherwise leave out; it does not make it serialized.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class ShowInInspectorAttribute : Attribute {
    }

    /// <summary>
    /// Keeps a member out of FullInspector serialization, even when it is public.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class NotSerializedAttribute : Attribute {
    }
}
