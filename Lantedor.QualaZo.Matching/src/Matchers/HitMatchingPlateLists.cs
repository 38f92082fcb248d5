namespace Lantedor.QualaZo.Matching.Matchers
{
    using System.Collections.ObjectModel;
    using System.Collections.Generic;

    using Lantedor.QualaZo.Matching.Entities;

    /// <summary>
    /// This class contains all the platelists to be used for matching.
    /// </summary>
    internal class HitMatchingPlateLists
    {
        /// <summary>
        /// The activated plate lists.
        /// </summary>
        private readonly IEnumerable<PlateList> m_activePlateLists = new Collection<PlateList>();

        /// <summary>
        /// The inactive plate lists.
        /// </summary>
        private readonly IEnumerable<PlateList> m_inactivePlateLists = new Collection<PlateList>();

        /// <summary>
        /// Gets the active plate lists.
        /// </summary>
        /// <value>
        /// The active plate lists.
        /// </value>
        public IEnumerable<PlateList> ActivePlateLists
        {
            get { return m_activePlateLists; }
        }

        /// <summary>
        /// Gets the inactive plate lists.
        /// </summary>
        /// <value>
        /// The inactive plate lists.
        /// </value>
        public IEnumerable<PlateList> InactivePlateLists
        {
            get { return m_inactivePlateLists; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HitMatchingPlateLists"/> class.
        /// </summary>
        public HitMatchingPlateLists()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HitMatchingPlateLists"/> class.
        /// </summary>
        /// <param name="activePlateList">The active plate list.</param>
        public HitMatchingPlateLists(IEnumerable<PlateList> activePlateList)
        {
            // Inactive lists keep their default empty collection, so callers can enumerate them
            // without a null check.
            m_activePlateLists = activePlateList;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HitMatchingPlateLists"/> class.
        /// </summary>
        /// <param name="activePlateList">The active plate list.</param>
        /// <param name="inactivePlateLists">The inactive plate lists.</param>
        public HitMatchingPlateLists(IEnumerable<PlateList> activePlateList, IEnumerable<PlateList> inactivePlateLists)
        {
            // Both sequences are stored as given and are not copied; null arguments are stored as
            // null.
            m_activePlateLists = activePlateList;
            m_inactivePlateLists = inactivePlateLists;
        }
    }
}
