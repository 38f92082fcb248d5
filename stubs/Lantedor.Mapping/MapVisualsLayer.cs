// Stand-in for the maker's Lantedor.Mapping MapVisualsLayer: a layer of the map, a panel laid over
// the engine that holds WPF children and map visuals (drawings placed in pixels by the engine).
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using Lantedor.Mapping.Interface;
using Lantedor.Mapping.Interface.Layers;
using Lantedor.Mapping.Interface;

namespace Lantedor.Mapping.Controls
{
    public class MapVisualsLayer : Canvas, IMapLayer, IDisposable
    {
        private readonly List<MapVisualObject> m_visuals = new List<MapVisualObject>();

        public Guid Id { get; set; }

        public LayerVisibilityMode VisibilityMode { get; set; }

        public bool IsDisplayable { get; set; }

        public bool IsPrintable { get; set; }

        public string Title { get; set; }

        public int Priority { get; set; }

        public IMapEngine MapEngine { get; private set; }

        public IEnumerable<MapVisualObject> Visuals
        {
            get { return m_visuals; }
        }

        protected override int VisualChildrenCount
        {
            get { return base.VisualChildrenCount + m_visuals.Count; }
        }

        protected override Visual GetVisualChild(int index)
        {
            var count = base.VisualChildrenCount;
            return index < count ? base.GetVisualChild(index) : m_visuals[index - count];
        }

        public virtual void Initialize(IMapEngine mapEngine)
        {
            if (MapEngine != null)
                MapEngine.ViewChanged -= OnMapEngineViewChanged;
            MapEngine = mapEngine;
            if (mapEngine != null)
                mapEngine.ViewChanged += OnMapEngineViewChanged;
        }

        /// <summary>Draws the layer's visuals again after the view moved.</summary>
        public virtual void Render()
        {
            if (MapEngine == null)
                return;
            foreach (var visual in m_visuals)
                visual.Render(MapEngine);
        }

        private void OnMapEngineViewChanged(object sender, EventArgs e)
        {
            Render();
        }

        public virtual void Clear()
        {
            foreach (var visual in m_visuals.ToArray())
                RemoveVisual(visual);
        }

        public void AddVisual(MapVisualObject visual)
        {
            m_visuals.Add(visual);
            AddVisualChild(visual);
            if (MapEngine != null)
                visual.Render(MapEngine);
        }

        public void RemoveVisual(MapVisualObject visual)
        {
            if (m_visuals.Remove(visual))
                RemoveVisualChild(visual);
        }

        protected void AddChild(MapVisualObject visual)
        {
            AddVisual(visual);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Initialize(null);
                Clear();
            }
        }
    }
}
