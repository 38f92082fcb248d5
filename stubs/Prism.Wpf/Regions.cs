// Stand-in for Prism.Wpf (Prism.Regions): named regions declared in XAML with the attached property
// RegionManager.RegionName, and a registry that creates each view registered for a region and puts
// it into that region's control, whichever of the two comes first.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Prism.Regions
{
    public interface IRegionViewRegistry
    {
        void RegisterViewWithRegion(string regionName, Type viewType);
    }

    public class RegionViewRegistry : IRegionViewRegistry
    {
        private readonly Func<Type, object> m_createView;

        public RegionViewRegistry(Func<Type, object> createView)
        {
            m_createView = createView;
            RegionManager.Registry = this;
        }

        private readonly Dictionary<string, List<Type>> m_views = new Dictionary<string, List<Type>>();

        public void RegisterViewWithRegion(string regionName, Type viewType)
        {
            List<Type> views;
            if (!m_views.TryGetValue(regionName, out views))
            {
                views = new List<Type>();
                m_views[regionName] = views;
            }
            views.Add(viewType);
            foreach (DependencyObject host in RegionManager.HostsOf(regionName))
            {
                AddView(host, viewType);
            }
        }

        internal void OnRegionDeclared(string regionName, DependencyObject host)
        {
            List<Type> views;
            if (m_views.TryGetValue(regionName, out views))
            {
                foreach (Type viewType in views)
                {
                    AddView(host, viewType);
                }
            }
        }

        private void AddView(DependencyObject host, Type viewType)
        {
            object view = m_createView(viewType);
            if (host is ContentControl contentControl)
                contentControl.Content = view;
            else if (host is ItemsControl itemsControl)
                itemsControl.Items.Add(view);
            else if (host is Panel panel && view is UIElement element)
                panel.Children.Add(element);
        }
    }

    public static class RegionManager
    {
        private static readonly Dictionary<string, List<DependencyObject>> s_hosts = new Dictionary<string, List<DependencyObject>>();

        internal static RegionViewRegistry Registry { get; set; }

        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(null, OnRegionNameChanged));

        public static string GetRegionName(DependencyObject element)
        {
            return (string)element.GetValue(RegionNameProperty);
        }

        public static void SetRegionName(DependencyObject element, string value)
        {
            element.SetValue(RegionNameProperty, value);
        }

        internal static IEnumerable<DependencyObject> HostsOf(string regionName)
        {
            List<DependencyObject> hosts;
            return s_hosts.TryGetValue(regionName, out hosts) ? hosts.ToArray() : new DependencyObject[0];
        }

        private static void OnRegionNameChanged(DependencyObject host, DependencyPropertyChangedEventArgs e)
        {
            string regionName = e.NewValue as string;
            if (string.IsNullOrEmpty(regionName))
                return;
            List<DependencyObject> hosts;
            if (!s_hosts.TryGetValue(regionName, out hosts))
            {
                hosts = new List<DependencyObject>();
                s_hosts[regionName] = hosts;
            }
            hosts.Add(host);
            Registry?.OnRegionDeclared(regionName, host);
        }
    }
}
