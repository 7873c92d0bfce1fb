// Stand-in for Telerik UI for WinForms (namespace Telerik.WinControls): the element tree through which
// Telerik controls are styled. Own code written from the project's callers: an element holds the style
// values that callers set, and the stand-in controls read them when they paint.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Telerik.WinControls
{
    public enum GradientStyles { Solid, Linear }

    public enum BorderBoxStyle { SingleBorder, FourBorders }

    public enum ElementVisibility { Visible, Hidden, Collapsed }

    public enum RadFitToSizeMode { FitToParentBounds, FitToParentContent }

    /// <summary>A style property, known by the name of the element property it sets.</summary>
    public class RadProperty
    {
        internal RadProperty(string name) { Name = name; }

        internal string Name { get; }
    }

    /// <summary>
    /// A node of a control's element tree. Values are kept by property name, so a value set through
    /// SetThemeValueOverride and one set through the property are the same; any change repaints the
    /// control that owns the tree.
    /// </summary>
    public class RadElement
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private readonly List<RadElement> children = new List<RadElement>();
        internal Control Owner;

        public RadElement()
        {
            Children = new RadElementCollection(children);
        }

        public RadElement Parent { get; private set; }

        public RadElementCollection Children { get; }

        public RadElement GetChildAt(int index) => children[index];

        public Color BackColor { get => Get(nameof(BackColor), Color.Empty); set => Set(nameof(BackColor), value); }

        public Color ForeColor { get => Get(nameof(ForeColor), Color.Empty); set => Set(nameof(ForeColor), value); }

        public Font Font { get => Get<Font>(nameof(Font), null); set => Set(nameof(Font), value); }

        public ElementVisibility Visibility { get => Get(nameof(Visibility), ElementVisibility.Visible); set => Set(nameof(Visibility), value); }

        public Padding Margin { get => Get(nameof(Margin), Padding.Empty); set => Set(nameof(Margin), value); }

        public event EventHandler MouseEnter;

        public event EventHandler MouseLeave;

        /// <summary>
        /// Sets the property on this element and on every element below it of the given type. The
        /// stand-in has no visual states, so the state name is not used.
        /// </summary>
        public void SetThemeValueOverride(RadProperty property, object value, string state, Type childType)
        {
            foreach (RadElement e in SelfAndDescendants())
            {
                if (childType == null || childType.IsInstanceOfType(e))
                    e.Set(property.Name, value);
            }
        }

        internal IEnumerable<RadElement> SelfAndDescendants()
        {
            yield return this;
            foreach (RadElement child in children)
                foreach (RadElement e in child.SelfAndDescendants())
                    yield return e;
        }

        internal T Get<T>(string name, T fallback) => values.TryGetValue(name, out object v) ? (T)v : fallback;

        internal bool IsSet(string name) => values.ContainsKey(name);

        internal void Set(string name, object value)
        {
            values[name] = value;
            Invalidate();
        }

        internal void Invalidate()
        {
            for (RadElement e = this; e != null; e = e.Parent)
            {
                if (e.Owner != null)
                {
                    if (!e.Owner.IsDisposed)
                        e.Owner.Invalidate(true);
                    return;
                }
            }
        }

        internal T AddChild<T>(T child) where T : RadElement
        {
            child.Parent = this;
            children.Add(child);
            return child;
        }

        internal bool IsShown => Visibility == ElementVisibility.Visible;

        internal void OnMouseEnter() => MouseEnter?.Invoke(this, EventArgs.Empty);

        internal void OnMouseLeave() => MouseLeave?.Invoke(this, EventArgs.Empty);
    }

    public class RadElementCollection : IEnumerable<RadElement>
    {
        private readonly List<RadElement> list;

        internal RadElementCollection(List<RadElement> list) { this.list = list; }

        public int Count => list.Count;

        public RadElement this[int index] => list[index];

        public IEnumerator<RadElement> GetEnumerator() => list.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();
    }

    /// <summary>Finds the element under a point of its control.</summary>
    public class ComponentElementTree
    {
        private readonly RadControl control;

        internal ComponentElementTree(RadControl control) { this.control = control; }

        public RadElement GetElementAtPoint(Point point) => control.HitTestElement(point);
    }

    /// <summary>
    /// Base of the stand-in controls: a painted UserControl with a root element. A background colour set
    /// on the root element becomes the control's own.
    /// </summary>
    public class RadControl : UserControl, ISupportInitialize
    {
        public RadControl()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer |
                     ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            RootElement = new RadElement { Owner = this };
            ElementTree = new ComponentElementTree(this);
        }

        /// <summary>Kept for callers; the stand-in draws every theme alike.</summary>
        public string ThemeName { get; set; }

        public RadElement RootElement { get; }

        public ComponentElementTree ElementTree { get; }

        internal virtual RadElement HitTestElement(Point point) => ClientRectangle.Contains(point) ? RootElement : null;

        public virtual void BeginInit() { }

        public virtual void EndInit() { }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (RootElement.IsSet("BackColor") && RootElement.BackColor != BackColor)
                BackColor = RootElement.BackColor;
            base.OnPaintBackground(e);
        }
    }
}
