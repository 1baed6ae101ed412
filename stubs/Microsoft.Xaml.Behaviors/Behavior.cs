// Stand-in for the Microsoft.Xaml.Behaviors.Wpf package (not served by the registry here): just the
// Behavior<T> base and the Interaction.Behaviors collection that the program's behaviors use.
using System.Collections.Specialized;
using System.Windows;

namespace Microsoft.Xaml.Behaviors;

/// <summary>
/// A Freezable, so that inside the element's behavior collection it takes the element as its
/// inheritance context and its bindings resolve against the element's DataContext.
/// </summary>
public abstract class Behavior : Freezable
{
    public DependencyObject? AssociatedObject { get; private set; }

    internal void Attach(DependencyObject associatedObject)
    {
        if (AssociatedObject == associatedObject)
        {
            return;
        }
        AssociatedObject = associatedObject;
        OnAttached();
    }

    internal void Detach()
    {
        if (AssociatedObject == null)
        {
            return;
        }
        OnDetaching();
        AssociatedObject = null;
    }

    protected virtual void OnAttached()
    {
    }

    protected virtual void OnDetaching()
    {
    }

    protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType())!;
}

public abstract class Behavior<T> : Behavior where T : DependencyObject
{
    public new T AssociatedObject => (T)base.AssociatedObject!;
}

public sealed class BehaviorCollection : FreezableCollection<Behavior>
{
    private DependencyObject? _owner;

    public BehaviorCollection()
    {
        ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
    }

    /// <summary>
    /// An element not yet loaded gets its behaviors when it loads, once its own bindings have
    /// values.
    /// </summary>
    internal void Attach(DependencyObject owner)
    {
        if (owner is FrameworkElement { IsLoaded: false } element)
        {
            RoutedEventHandler? loaded = null;
            loaded = (_, _) =>
            {
                element.Loaded -= loaded;
                Attach(owner);
            };
            element.Loaded += loaded;
            return;
        }

        _owner = owner;
        foreach (var behavior in this)
        {
            behavior.Attach(owner);
        }
    }

    private void OnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        foreach (var behavior in e.OldItems?.OfType<Behavior>() ?? [])
        {
            behavior.Detach();
        }
        if (_owner == null)
        {
            return;
        }
        foreach (var behavior in e.NewItems?.OfType<Behavior>() ?? [])
        {
            behavior.Attach(_owner);
        }
    }

    protected override Freezable CreateInstanceCore() => new BehaviorCollection();
}

public static class Interaction
{
    /// <summary>
    /// Registered under another name than the accessors, so XAML always goes through
    /// GetBehaviors and adds to the collection it returns.
    /// </summary>
    private static readonly DependencyProperty BehaviorsProperty =
        DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction),
            new FrameworkPropertyMetadata(null, OnBehaviorsChanged));

    public static BehaviorCollection GetBehaviors(DependencyObject obj)
    {
        if (obj.GetValue(BehaviorsProperty) is not BehaviorCollection behaviors)
        {
            behaviors = new BehaviorCollection();
            obj.SetValue(BehaviorsProperty, behaviors);
        }
        return behaviors;
    }

    private static void OnBehaviorsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        (e.NewValue as BehaviorCollection)?.Attach(d);
    }
}
