// Stand-in for MaterialDesignThemes (not served here): PackIcon and PackIconKind, written from the program's calls; the drawings are our own.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MaterialDesignThemes.Wpf
{
    /// <summary>The icons a <see cref="PackIcon"/> can draw.</summary>
    public enum PackIconKind
    {
        /// <summary>A small network of three boxes joined by lines.</summary>
        LanConnect,
        /// <summary>The same network with its link cut and struck through.</summary>
        LanDisconnect,
    }

    /// <summary>
    /// Draws the icon named by <see cref="Kind"/>, filled with Foreground, scaled to fit its size
    /// (16 x 16 unless Width/Height say otherwise).
    /// </summary>
    public class PackIcon : Control
    {
        /// <summary>Which icon is drawn.</summary>
        public static readonly DependencyProperty KindProperty = DependencyProperty.Register(
            nameof(Kind), typeof(PackIconKind), typeof(PackIcon),
            new FrameworkPropertyMetadata(PackIconKind.LanConnect, FrameworkPropertyMetadataOptions.AffectsRender));

        private const double DefaultSize = 16;

        /// <summary>The drawing box of every geometry below.</summary>
        private const double Box = 24;

        // Drawn on a 24 x 24 grid: a box on top, a stem down to a bar, two drops to two boxes below.
        private const string Network = "M8,2 H16 V8 H8 Z M4,12 H20 V14 H4 Z M4,14 H6 V16 H4 Z M18,14 H20 V16 H18 Z "
                                     + "M1,16 H9 V22 H1 Z M15,16 H23 V22 H15 Z";
        private const string Stem = "M11,8 H13 V12 H11 Z";
        private const string Slash = "M3.4,2 L22,20.6 L20.6,22 L2,3.4 Z";

        private static readonly Dictionary<PackIconKind, Geometry> Geometries = new Dictionary<PackIconKind, Geometry>
        {
            { PackIconKind.LanConnect, Make("F1 " + Network + " " + Stem) },
            { PackIconKind.LanDisconnect, Make("F1 " + Network + " " + Slash) },
        };

        /// <summary>Which icon is drawn.</summary>
        public PackIconKind Kind
        {
            get { return (PackIconKind)GetValue(KindProperty); }
            set { SetValue(KindProperty, value); }
        }

        /// <inheritdoc/>
        protected override Size MeasureOverride(Size constraint)
        {
            return new Size(System.Math.Min(DefaultSize, constraint.Width), System.Math.Min(DefaultSize, constraint.Height));
        }

        /// <inheritdoc/>
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            return arrangeBounds;
        }

        /// <inheritdoc/>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == ForegroundProperty)
            {
                InvalidateVisual();
            }
        }

        /// <inheritdoc/>
        protected override void OnRender(DrawingContext drawingContext)
        {
            if (!Geometries.TryGetValue(Kind, out var geometry))
            {
                return;
            }
            var size = System.Math.Min(ActualWidth, ActualHeight);
            if (size <= 0)
            {
                return;
            }
            var scale = size / Box;
            drawingContext.PushTransform(new TranslateTransform((ActualWidth - size) / 2, (ActualHeight - size) / 2));
            drawingContext.PushTransform(new ScaleTransform(scale, scale));
            drawingContext.DrawGeometry(Foreground, null, geometry);
            drawingContext.Pop();
            drawingContext.Pop();
        }

        private static Geometry Make(string data)
        {
            var geometry = Geometry.Parse(data);
            geometry.Freeze();
            return geometry;
        }
    }
}
