// Stand-in for the maker's Lantedor.Mapping MapControl: the map view that hosts a map engine (an
// engine of parts 020/021/034, built by 015's MappingBuilder) and, over it, its layers, the map
// objects and visuals added to it, the vehicle position and the active visual. A UI library: the
// engine is shown as the control's content and does the drawing and the coordinate work.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Lantedor.Geolocation;
using Lantedor.Geometry;
using Lantedor.Mapping.Controls;
using Lantedor.Mapping.Interface;
using Lantedor.Mapping.Interface.Layers;
using Lantedor.Mapping.Interface.Utils;

namespace Lantedor.Mapping
{
    public class MapControl : UserControl, IDisposable
    {
        public static readonly DependencyProperty ShowNavigationToolsProperty =
            DependencyProperty.Register("ShowNavigationTools", typeof(bool), typeof(MapControl), new PropertyMetadata(true));

        private readonly Grid m_surface = new Grid();
        private readonly MapVisualsLayer m_visualsLayer = new MapVisualsLayer();
        private readonly List<object> m_mapObjects = new List<object>();
        private IMapEngine m_mapEngine;
        private bool m_isVehicleTracked;
        private MapVisualObject m_activeVisual;

        public MapControl()
        {
            LayersManager = new MapLayersManager(m_surface);
            m_surface.Children.Add(m_visualsLayer);
            Content = m_surface;
        }

        public event EventHandler ActiveVisualChanged;

        public event EventHandler IsVehicleTrackedChanged;

        public int RepositionOffset { get; set; }

        public bool IsVehicleAnimated { get; set; }

        public bool IsDynamicRotationEnabled { get; set; }

        public bool IsReady
        {
            get { return m_mapEngine != null; }
        }

        public bool IsVehicleTracked
        {
            get { return m_isVehicleTracked; }
            set
            {
                if (m_isVehicleTracked == value)
                    return;
                m_isVehicleTracked = value;
                IsVehicleTrackedChanged?.Invoke(this, EventArgs.Empty);
                if (value)
                    CenterOnVehicle();
            }
        }

        /// <summary>Position of the vehicle; the map follows it while the vehicle is tracked.</summary>
        public Position CurrentPosition
        {
            get { return m_currentPosition; }
            set
            {
                m_currentPosition = value;
                if (IsVehicleTracked)
                    CenterOnVehicle();
            }
        }

        private Position m_currentPosition;

        public MapVisualObject ActiveVisual
        {
            get { return m_activeVisual; }
            set
            {
                if (ReferenceEquals(m_activeVisual, value))
                    return;
                if (m_activeVisual != null)
                    m_activeVisual.IsSelected = false;
                m_activeVisual = value;
                if (value != null)
                    value.IsSelected = true;
                ActiveVisualChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>The engine that draws the map; shown under the layers.</summary>
        public IMapEngine MapEngine
        {
            get { return m_mapEngine; }
            set
            {
                if (m_mapEngine is UIElement oldView)
                    m_surface.Children.Remove(oldView);
                m_mapEngine = value;
                if (value is UIElement view)
                    m_surface.Children.Insert(0, view);
                m_visualsLayer.Initialize(value);
                LayersManager.Initialize(value);
            }
        }

        public MapLayersManager LayersManager { get; }

        /// <summary>The map objects (hits, read locations) added to the map.</summary>
        public IEnumerable<object> MapObjects
        {
            get { return m_mapObjects; }
        }

        public void Initialize(object workspace, Panel container)
        {
            if (container != null && !container.Children.Contains(this))
                container.Children.Add(this);
        }

        public void SetRouteLayer(IRouteLayer routeLayer)
        {
            routeLayer.Initialize(m_mapEngine);
        }

        public void SetCenter(Coordinate coordinate)
        {
            m_mapEngine?.SetCenter(coordinate);
        }

        public void ForceCenter(Coordinate coordinate)
        {
            IsVehicleTracked = false;
            SetCenter(coordinate);
        }

        /// <summary>Makes the visual with that id the active one and centres the map on it.</summary>
        public void SetActiveAndCenter(Guid id)
        {
            var visual = m_visualsLayer.Visuals.FirstOrDefault(v => v.Id == id);
            ActiveVisual = visual;
            if (visual != null && !visual.Location.IsEmpty)
                ForceCenter(visual.Location);
        }

        public void Add(MapVisualObject visual)
        {
            m_visualsLayer.AddVisual(visual);
        }

        public void Add(IEnumerable<object> mapObjects)
        {
            m_mapObjects.AddRange(mapObjects);
        }

        public void Remove(Guid id)
        {
            Remove(new[] { id });
        }

        /// <summary>Removes the visuals and the map objects with these ids.</summary>
        public void Remove(IEnumerable<Guid> ids)
        {
            var set = new HashSet<Guid>(ids);
            foreach (var visual in m_visualsLayer.Visuals.Where(v => set.Contains(v.Id)).ToList())
            {
                if (ReferenceEquals(visual, m_activeVisual))
                    ActiveVisual = null;
                m_visualsLayer.RemoveVisual(visual);
            }
            m_mapObjects.RemoveAll(o => set.Contains(IdOf(o)));
        }

        public void RemoveAll()
        {
            ActiveVisual = null;
            m_visualsLayer.Clear();
            m_mapObjects.Clear();
        }

        /// <summary>The map as an image, drawn by the engine; null without an engine.</summary>
        public ImageSource DrawToImage()
        {
            return m_mapEngine?.DrawToImage();
        }

        /// <summary>Great-circle distance in metres between two points (X longitude, Y latitude).</summary>
        public static double GetDistance(Point2D from, Point2D to)
        {
            return GeoTools.GetDistanceInMeters(from.Y, from.X, to.Y, to.X);
        }

        public void Dispose()
        {
            RemoveAll();
            LayersManager.Dispose();
            m_visualsLayer.Dispose();
        }

        private void CenterOnVehicle()
        {
            if (m_currentPosition != null && !m_currentPosition.Location.IsEmpty)
                SetCenter(m_currentPosition.Location.ToCoordinate());
        }

        private static Guid IdOf(object mapObject)
        {
            var property = mapObject.GetType().GetProperty("Id") ?? mapObject.GetType().GetProperty("Guid");
            return property?.GetValue(mapObject) is Guid id ? id : Guid.Empty;
        }
    }

    /// <summary>The layers stacked over the engine; each is given the engine.</summary>
    public class MapLayersManager : IDisposable
    {
        private readonly Panel m_surface;
        private readonly List<IMapLayer> m_layers = new List<IMapLayer>();
        private IMapEngine m_mapEngine;

        public MapLayersManager(Panel surface)
        {
            m_surface = surface;
        }

        public void AddLayer(IMapLayer layer)
        {
            m_layers.Add(layer);
            if (layer is UIElement element && !m_surface.Children.Contains(element))
                m_surface.Children.Add(element);
        }

        internal void Initialize(IMapEngine mapEngine)
        {
            m_mapEngine = mapEngine;
            foreach (var layer in m_layers)
                layer.Initialize(mapEngine);
        }

        public void Dispose()
        {
            foreach (var layer in m_layers)
                (layer as IDisposable)?.Dispose();
            m_layers.Clear();
        }
    }
}
