// Stands in for the WPF base types of WindowsBase (dependency objects and properties, collection
// views' sort descriptions) at run time under Mono: values kept per object.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace System.Windows
{
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);
    public delegate void DependencyPropertyChangedEventHandler(object sender, DependencyPropertyChangedEventArgs e);

    public struct DependencyPropertyChangedEventArgs
    {
        /// <summary>
        /// These change arguments carry only the new value, while WPF's also give the old value and
        /// the property.
        /// </summary>
        public DependencyPropertyChangedEventArgs(object newValue) { NewValue = newValue; }
        public object NewValue { get; }
    }

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue) : this(defaultValue, null) { }
        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            DefaultValue = defaultValue; PropertyChangedCallback = propertyChangedCallback;
        }
        public object DefaultValue { get; }
        public PropertyChangedCallback PropertyChangedCallback { get; }
    }

    public sealed class DependencyProperty
    {
        DependencyProperty(PropertyMetadata metadata) { DefaultMetadata = metadata ?? new PropertyMetadata(null); }
        public PropertyMetadata DefaultMetadata { get; }

        /// <summary>
        /// Register keeps no record of name or owner, so registering one name twice for the same
        /// owner succeeds here, where WPF throws.
        /// </summary>
        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata) => new DependencyProperty(typeMetadata);
        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata) => new DependencyProperty(defaultMetadata);
    }

    public class DependencyObject
    {
        readonly Dictionary<DependencyProperty, object> _values = new Dictionary<DependencyProperty, object>();

        public object GetValue(DependencyProperty dp) => _values.TryGetValue(dp, out var v) ? v : dp.DefaultMetadata.DefaultValue;

        public void SetValue(DependencyProperty dp, object value)
        {
            var old = GetValue(dp);
            _values[dp] = value;
            if (!Equals(old, value)) dp.DefaultMetadata.PropertyChangedCallback?.Invoke(this, new DependencyPropertyChangedEventArgs(value));
        }
    }

    public abstract class Freezable : DependencyObject { }
}

namespace System.ComponentModel
{
    public struct SortDescription
    {
        public SortDescription(string propertyName, ListSortDirection direction) { PropertyName = propertyName; Direction = direction; }
        public string PropertyName { get; }
        public ListSortDirection Direction { get; }
    }

    public class SortDescriptionCollection : Collection<SortDescription> { }

    public interface ICollectionView : Collections.IEnumerable
    {
        SortDescriptionCollection SortDescriptions { get; }
        void Refresh();
    }
}
