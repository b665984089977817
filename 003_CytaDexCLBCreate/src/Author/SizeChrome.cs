/*
 * Declares a control that is drawn entirely from a default style keyed to its own type. That
 * template is expected to supply eight Border parts, one for each edge and each corner.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace CytaDex.CLBCreate.Author {
	[TemplatePart(Name = "PART_Bottom", Type = typeof(Border))]
	[TemplatePart(Name = "PART_Left", Type = typeof(Border))]
	[TemplatePart(Name = "PART_Right", Type = typeof(Border))]
	[TemplatePart(Name = "PART_TopLeft", Type = typeof(Border))]
	[TemplatePart(Name = "PART_Top", Type = typeof(Border))]
	[TemplatePart(Name = "PART_TopRight", Type = typeof(Border))]
	[TemplatePart(Name = "PART_BottomLeft", Type = typeof(Border))]
	[TemplatePart(Name = "PART_BottomRight", Type = typeof(Border))]
	public class SizeChrome : Control {
		/// <summary>
		/// Overriding the default style key makes WPF look up the theme style for SizeChrome
		/// instead of the one for Control.
		/// </summary>
		static SizeChrome() {
			DefaultStyleKeyProperty.OverrideMetadata(typeof(SizeChrome),
				new FrameworkPropertyMetadata(typeof(SizeChrome)));
		}

	}
}
