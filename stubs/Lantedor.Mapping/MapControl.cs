// Stand-in for the maker's Lantedor.Mapping MapControl: the map view that hosts a map engine (an
// engine of parts 020/021/034, built by 015's MappingBuilder) and, over it, its layers, the map
// objects and visuals added to it, the vehicle position and the active visual. A UI library: the
// engine is shown as the control's content and does the drawing and the coordinate work; the map
// objects (reads, hits) and the vehicle are drawn as plain markers where the engine places them.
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
        private readonly MapVisualsLayer m_mapObjectsLayer = new MapVisualsLayer { IsHitTestVisible = false };
        private readonly MapVisualsLayer m_vehicleLayer = new MapVisualsLayer { IsHitTestVisible = false };
        private readonly Marker m_vehicle = new Marker(Guid.NewGuid(), Brushes.RoyalBlue, 9);
        private IMapEngine m_mapEngine;
        private bool m_isVehicleTracked;
        private MapVisualObject m_activeVisual;

        public MapControl()
        {
            LayersManager = new MapLayersManager(m_surface);
            m_surface.Children.Add(m_visualsLayer);
            m_surface.Children.Add(m_mapObjectsLayer);
            m_surface.Children.Add(m_vehicleLayer);
            m_vehicleLayer.AddVisual(m_vehicle);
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
                m_vehicle.Location = value == null ? Coordinate.Empty : value.Location.ToCoordinate();
                m_vehicleLayer.Render();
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
                m_mapObjectsLayer.Initialize(value);
                m_vehicleLayer.Initialize(value);
                LayersManager.Initialize(value);
            }
        }

        public MapLayersManager LayersManager { get; }

        /// <summary>The map is shown where its host puts it (a presenter may take it), so the container does not take it.</summary>
        public void Initialize(object workspace, Panel container)
        {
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

        /// <summary>
        /// Makes the visual with that id the active one, or shows the map object with that id
        /// selected, and centres the map on it.
        /// </summary>
        public void SetActiveAndCenter(Guid id)
        {
            var visual = m_visualsLayer.Visuals.FirstOrDefault(v => v.Id == id);
            ActiveVisual = visual;
            foreach (var marker in m_mapObjectsLayer.Visuals)
            {
                marker.IsSelected = marker.Id == id;
                if (marker.IsSelected && visual == null)
                    visual = marker;
            }
            m_mapObjectsLayer.Render();
            if (visual != null && !visual.Location.IsEmpty)
                ForceCenter(visual.Location);
        }

        public void Add(MapVisualObject visual)
        {
            m_visualsLayer.AddVisual(visual);
        }

        /// <summary>Draws the map objects at their latitude and longitude; one added again replaces the one with its id.</summary>
        public void Add(IEnumerable<object> mapObjects)
        {
            foreach (var mapObject in mapObjects)
            {
                var id = IdOf(mapObject);
                foreach (var marker in m_mapObjectsLayer.Visuals.Where(v => v.Id == id).ToList())
                    m_mapObjectsLayer.RemoveVisual(marker);
                var latitude = ValueOf(mapObject, "Latitude") as double?;
                var longitude = ValueOf(mapObject, "Longitude") as double?;
                var location = latitude.HasValue && longitude.HasValue ? new Coordinate(latitude.Value, longitude.Value) : Coordinate.Empty;
                m_mapObjectsLayer.AddVisual(new Marker(id, Brushes.OrangeRed, 6) { Location = location });
            }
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
            foreach (var marker in m_mapObjectsLayer.Visuals.Where(v => set.Contains(v.Id)).ToList())
                m_mapObjectsLayer.RemoveVisual(marker);
        }

        public void RemoveAll()
        {
            ActiveVisual = null;
            m_visualsLayer.Clear();
            m_mapObjectsLayer.Clear();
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
            m_mapObjectsLayer.Dispose();
            m_vehicleLayer.Dispose();
        }

        private void CenterOnVehicle()
        {
            if (m_currentPosition != null && !m_currentPosition.Location.IsEmpty)
                SetCenter(m_currentPosition.Location.ToCoordinate());
        }

        private static Guid IdOf(object mapObject)
        {
            return (ValueOf(mapObject, "Id") ?? ValueOf(mapObject, "Guid")) is Guid id ? id : Guid.Empty;
        }

        /// <summary>The value of the map object's property of that name, also where its interface implements it.</summary>
        private static object ValueOf(object mapObject, string name)
        {
            var type = mapObject.GetType();
            var property = type.GetProperty(name) ?? type.GetInterfaces().Select(i => i.GetProperty(name)).FirstOrDefault(p => p != null);
            return property?.GetValue(mapObject);
        }

        /// <summary>A disc at its location, placed by the engine; ringed while selected.</summary>
        private sealed class Marker : MapVisualObject
        {
            private readonly Brush m_fill;
            private readonly double m_radius;

            public Marker(Guid id, Brush fill, double radius)
                : base(id)
            {
                m_fill = fill;
                m_radius = radius;
            }

            public override void Render(IMapEngine mapEngine)
            {
                var pixel = Location.IsEmpty ? null : mapEngine.CoordinateToPixel(Location);
                using (var dc = RenderOpen())
                {
                    if (pixel != null)
                        dc.DrawEllipse(m_fill, IsSelected ? new Pen(Brushes.White, 3) : new Pen(Brushes.Black, 1), pixel.Value, m_radius, m_radius);
                }
            }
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
