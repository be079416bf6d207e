// Stand-in for VSTO's ribbon (Microsoft.Office.Tools.Ribbon): the ribbon, its tabs, groups, boxes
// and buttons as plain objects that keep their labels, images and states; the host raises the
// ribbon's Load and a button's Click the way Office does when the ribbon loads or a user clicks.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Microsoft.Office.Core;

namespace Microsoft.Office.Tools.Ribbon
{
    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);
    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);

    public class RibbonControlEventArgs : EventArgs
    {
        internal RibbonControlEventArgs(RibbonControl control) { Control = control; }
        public RibbonControl Control { get; }
    }

    public class RibbonUIEventArgs : EventArgs
    {
        internal RibbonUIEventArgs(RibbonBase ribbon) { Ribbon = ribbon; }
        public RibbonBase Ribbon { get; }
    }

    public enum RibbonBoxStyle { Horizontal, Vertical }

    public class RibbonFactory
    {
        readonly Dictionary<Type, RibbonBase> _ribbons = new Dictionary<Type, RibbonBase>();

        internal RibbonFactory() { }

        /// <summary>The one ribbon of the given class, created on first call.</summary>
        internal RibbonBase GetRibbon(Type type)
        {
            if (!_ribbons.TryGetValue(type, out var r))
                _ribbons[type] = r = (RibbonBase)Activator.CreateInstance(type, true);
            return r;
        }

        public RibbonTab CreateRibbonTab() => new RibbonTab();
        public RibbonGroup CreateRibbonGroup() => new RibbonGroup();
        public RibbonBox CreateRibbonBox() => new RibbonBox();
        public RibbonToggleButton CreateRibbonToggleButton() => new RibbonToggleButton();
    }

    /// <summary>Everything on the ribbon has a name and takes part in the designer's layout calls.</summary>
    public abstract class RibbonComponent : Component
    {
        public string Name { get; set; }
        public void SuspendLayout() { }
        public void ResumeLayout(bool performLayout = true) { }
        public void PerformLayout() { }
    }

    public abstract class RibbonControl : RibbonComponent
    {
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
    }

    public class RibbonBase : RibbonComponent
    {
        bool _loaded;

        public RibbonBase(RibbonFactory factory)
        {
            Factory = factory;
        }

        public RibbonFactory Factory { get; }
        public string RibbonType { get; set; }
        public IList<RibbonTab> Tabs { get; } = new List<RibbonTab>();
        public event RibbonUIEventHandler Load;

        /// <summary>Raises Load once, as Office does when it first shows the ribbon.</summary>
        public void PerformLoad()
        {
            if (_loaded) return;
            _loaded = true;
            Load?.Invoke(this, new RibbonUIEventArgs(this));
        }

        /// <summary>Every control on the ribbon's tabs, groups and boxes.</summary>
        public IEnumerable<RibbonControl> AllControls()
        {
            IEnumerable<RibbonControl> Walk(IEnumerable<RibbonControl> items)
            {
                foreach (var c in items)
                {
                    yield return c;
                    if (c is RibbonBox box) foreach (var x in Walk(box.Items)) yield return x;
                }
            }
            return Tabs.SelectMany(t => t.Groups).SelectMany(g => Walk(g.Items));
        }
    }

    /// <summary>Keeps one instance of each ribbon the add-in asks for.</summary>
    public abstract class RibbonCollectionBase
    {
        protected RibbonCollectionBase(RibbonFactory factory)
        {
            Factory = factory;
        }

        internal RibbonFactory Factory { get; }

        protected T GetRibbon<T>() where T : RibbonBase => (T)Factory.GetRibbon(typeof(T));
    }

    public class RibbonTab : RibbonComponent
    {
        internal RibbonTab() { }
        public string Label { get; set; }
        public IList<RibbonGroup> Groups { get; } = new List<RibbonGroup>();
    }

    public class RibbonGroup : RibbonComponent
    {
        internal RibbonGroup() { }
        public string Label { get; set; }
        public IList<RibbonControl> Items { get; } = new List<RibbonControl>();
    }

    public class RibbonBox : RibbonControl
    {
        internal RibbonBox() { }
        public RibbonBoxStyle BoxStyle { get; set; }
        public IList<RibbonControl> Items { get; } = new List<RibbonControl>();
    }

    /// <summary>A button that stays pressed: a click flips Checked, then raises Click.</summary>
    public class RibbonToggleButton : RibbonControl
    {
        internal RibbonToggleButton() { }
        public string Label { get; set; }
        public System.Drawing.Image Image { get; set; }
        public bool ShowImage { get; set; }
        public bool Checked { get; set; }
        public RibbonControlSize ControlSize { get; set; }
        public event RibbonControlEventHandler Click;

        public void PerformClick()
        {
            if (!Enabled) return;
            Checked = !Checked;
            Click?.Invoke(this, new RibbonControlEventArgs(this));
        }
    }
}
