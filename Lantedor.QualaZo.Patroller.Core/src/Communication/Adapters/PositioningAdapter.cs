using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Sensors;
using Lantedor.QualaZo.Common.ServiceProvider;
using Lantedor.QualaZo.Common.Services;
using Lantedor.QualaZo.Patroller.Core.Positioning;
using Lantedor.QualaZo.Patroller.Core.Properties;
using Lantedor.Geolocation;
using Lantedor.Mapping.Interface;
using System;

namespace Lantedor.QualaZo.Patroller.Core.Communication.Adapters
{
    /// <summary>
    /// This class encapsulates the common OSM, TrueMap and positioning hardware.
    /// </summary>
    internal class PositioningAdapter : IUnitStateProvider, IDisposable
    {
        #region Fields

        /// <summary>
        /// Stays null when construction of the engine throws, so every member below falls back to a
        /// default instead of failing.
        /// </summary>
        private UnitStateEngine m_unitStateEngine;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// The geodecoder must be built first because the unit state engine is constructed with it.
        /// </summary>
        public PositioningAdapter()
        {
            // Create the map geodecoder, its type depend on application installation type
            InitMapGeodecoder();

            // Init unit state (including GPS)
            InitUnitStateEngine();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Set once in the constructor; TrueMap when the installation supports maps, SmartNode
        /// otherwise.
        /// </summary>
        public IMapGeodecoder MapGeodecoder { get; private set; }

        /// <summary>
        /// Gets the position mapping method.
        /// </summary>
        public MappingMethodType MappingMethod
        {
            //Directly calls the pattroller settings since the positioning adapter does not have access to the sc settings.
            get { return Lantedor.QualaZo.Configuration.SettingsManager.SettingMappingMethod; }
        }

        /// <summary>
        /// Gets the system unit; metric or imperial.
        /// </summary>
        public SystemUnitType SystemUnit
        {
            // Falls back to metric while no engine exists.
            get
            {
                if (m_unitStateEngine != null)
                    return m_unitStateEngine.SystemUnit;
                else
                    return SystemUnitType.Metric;
            }
        }

        public UnitState UnitState
        {
            get
            {
                // Null when the engine failed to initialize; callers must accept a null state.
                if (m_unitStateEngine != null)
                    return m_unitStateEngine.UnitState;
                else
                    return null;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Raised again with this adapter as the sender, so listeners never see the engine itself.
        /// </summary>
        public event ProviderEventArgsDelegate<IUnitStateProvider, UnitStateChangedEventArgs> UnitStateChanged;

        /// <summary>
        /// Event hubs are left before the engine is disposed, so no hub routes to an engine that is
        /// being torn down.
        /// </summary>
        public void Dispose()
        {
            // Unregister all
            QualazoServices.Get<IProviderProvider>().RemoveFromEventHubs(this);

            // It will notify all listeners that their references are obsolete
            m_unitStateEngine?.Dispose();
        }

        /// <summary>
        /// A null listener is ignored. A new listener immediately receives the current state,
        /// flagged true, so it does not wait for the next change.
        /// </summary>
        public void Add(IUnitStateListener listener)
        {
            if (listener == null)
                return;

            // Adding the same listener twice subscribes it twice and it will get each change
            // twice.
            UnitStateChanged += listener.HandleUnitStateChanged;

            // Send last unit state, if available. Null value is accepted.
            listener.HandleUnitStateChanged(this,
                new UnitStateChangedEventArgs(UnitState, true));
        }

        /// <summary>
        /// Returns null when there is no engine rather than throwing.
        /// </summary>
        public Position GetTranslatedPosition(UnitState pUnitState, Geometry.Vector2D pTranslation)
        {
            if (m_unitStateEngine != null)
                return m_unitStateEngine.GetTranslatedPosition(pUnitState, pTranslation);
            else
                return null;
        }

        public void Remove(IUnitStateListener listener)
        {
            if (listener == null)
                return;
            UnitStateChanged -= listener.HandleUnitStateChanged;
        }

        /// <summary>
        /// Sets the position.
        /// </summary>
        /// <param name="pPosition"></param>
        public void SetPosition(Position pPosition)
        {
            // Without an engine the position is silently dropped.
            if (m_unitStateEngine != null)
                m_unitStateEngine.SetPosition(pPosition);
        }

        /// <summary>
        /// Handles the unit state changed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="pEventArgs">The p event args.</param>
        private void HandleUnitStateChanged(object sender, UnitStateChangedEventArgs pEventArgs)
        {
            // The event is read once, so a listener removed concurrently cannot null it before the call.
            UnitStateChanged?.Invoke(this, pEventArgs);
        }

        /// <summary>
        /// Initializes the map geodecoder.
        /// </summary>
        private void InitMapGeodecoder()
        {
            var configurationService = QualazoServices.Get<IConfigurationService>();
            // Mobile and Custom installations take the SmartNode path.
            if (configurationService.InstallationType.SupportsMaps())
            {
                MapGeodecoder = MappingBuilder.BuildGeodecoder(MappingMethodType.CalveRix);
            }
            else //InstallationType.Mobile or InstallationType.Custom
            {
                MapGeodecoder = MappingBuilder.BuildGeodecoder(MappingMethodType.SmartNode);
            }
        }

        /// <summary>
        /// Initializes the unit state engine.
        /// </summary>
        private void InitUnitStateEngine()
        {
            try
            {
                MessageManager.This.PostInfo("Initialization", "Initializing unit state engine...");
                // Create unit state engine
                m_unitStateEngine = new UnitStateEngine(MapGeodecoder);
                // Subscribing here is what makes engine changes reach this adapter's own
                // listeners.
                m_unitStateEngine.UnitStateChanged += HandleUnitStateChanged;
                MessageManager.This.PostInfo("Initialization", "Unit state engine initialized.");
            }
            catch (Exception exception)
            {
                MessageManager.This.PostError("Initialization", "Cannot initialize unit state engine.", exception);
                // Failure is logged and swallowed so the adapter still constructs; the engine
                // stays null.
                m_unitStateEngine = null;
            }
        }

        #endregion Methods
    }
}
