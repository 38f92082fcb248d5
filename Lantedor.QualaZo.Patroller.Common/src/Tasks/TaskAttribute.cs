using Lantedor.QualaZo.Resource.Images;
using System;

namespace Lantedor.QualaZo.Patroller.Common.Tasks
{
    /// <summary>
    /// This attribute is used by the user action service to dynamically discover user action
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class TaskAttribute : System.Attribute
    {
        private readonly Guid m_guidTask = Guid.Empty;
        private readonly SmallImage m_iconId;
        private readonly string m_hierarchy = string.Empty;
        private readonly Enum m_thumbnailId = LargeImage.Editor;
        private readonly TechnologyType m_technology;

        /// <summary>
        /// Category of this action.
        /// Null - category will not appear in home page
        /// </summary>
        public Guid Category { get; private set; }

        /// <summary>
        /// Gets the resource ID for a description
        /// </summary>
        public string DescriptionId { get; private set; }

        /// <summary>
        /// Gets the Guid of the task
        /// </summary>
        public Guid Guid
        {
            get { return m_guidTask; }
        }

        /// <summary>
        /// Gets the hierarchy of the task
        /// </summary>
        public string Hierarchy
        {
            get { return m_hierarchy; }
        }

        /// <summary>
        /// Gets the small task icon
        /// </summary>
        public SmallImage IconId
        {
            get
            {
                return m_iconId;
            }
        }

        /// <summary>
        /// Gets a value that indicates if the task can be executed remotely
        /// </summary>
        public bool IsRemotable { get; private set; }

        /// <summary>
        /// Deprecated. Use priority instead
        /// Order of display for this action (0 Any number)
        /// </summary>
        public int Order { get; private set; }

        /// <summary>
        /// Gets the task technology
        /// </summary>
        public TechnologyType Technology
        {
            get { return m_technology; }
        }

        /// <summary>
        /// Image to illustrate this action
        /// </summary>
        public Enum ThumbnailId
        {
            get { return m_thumbnailId; }
        }

        /// <summary>
        /// Gets the resource ID of the tilte
        /// </summary>
        public string TitleId { get; private set; }

        /// <summary>
        /// Constructor used by the guest task tasks.
        /// </summary>
        /// <param name="taskGuid">The guid of the task</param>
        /// <param name="titleId">The string resource id of the tasks.</param>
        /// <param name="icon">The small image resource to display in the task panel.</param>
        /// <param name="thumbnail">The large image to display in the thigh action</param>
        public TaskAttribute(string taskGuid, string titleId, SmallImage icon, object thumbnail)
            : this(taskGuid, titleId, string.Empty, icon, thumbnail, false)
        {
        }

        /// <summary>
        ///     Constructor used by the tasks without a THIRTEEN action.
        /// </summary>
        /// <param name="taskGuid">The guid of the task</param>
        /// <param name="titleId">The string resource id of the tasks.</param>
        /// <param name="category">
        ///     The category of this action (Null - category will not appear in home page)
        ///     Use the STR_LIST_CATEGORY... to avoid misspelling
        /// </param>
        public TaskAttribute(string taskGuid, string titleId, string category)
            : this(taskGuid, titleId, category, int.MaxValue)
        {
        }

        /// <summary>
        ///     Constructor used by the tasks with or without a THIRTEEN action.
        /// </summary>
        /// <param name="taskGuid">The guid of the task</param>
        /// <param name="titleId">The string resource id of the tasks.</param>
        /// <param name="category">
        ///     The category of this action (Null - category will not appear in home page)
        ///     Use the STR_LIST_CATEGORY... to avoid misspelling
        /// </param>
        /// <param name="order">Deprecated. This parameter must be not used anymore</param>
        public TaskAttribute(string taskGuid, string titleId, string category, int order)
        {
            m_guidTask = new Guid(taskGuid);
            TitleId = titleId;
            DescriptionId = titleId;
            if (!String.IsNullOrEmpty(category))
            {
                Category = new Guid(category);
            }
            Order = order;
        }

        /// <summary>
        /// Constructor used by the tasks with or without a THIRTEEN action.
        /// </summary>
        /// <param name="taskGuid">The guid of the task</param>
        /// <param name="titleId">The string resource id of the tasks.</param>  
        /// <param name="category">
        /// The category of this action (Null - category will not appear in home page)
        /// Use the STR_LIST_CATEGORY... to avoid misspelling 
        /// </param>  
        /// <param name="icon">The small image resource to display in the task panel.</param>
        /// <param name="thumbnail">The large image to display in the thigh action</param>
        /// <param name="isRemotable">Set to true to make the task available for remote execution by Security Center (control commands)</param>
        public TaskAttribute(string taskGuid, string titleId, string category, SmallImage icon, object thumbnail, bool isRemotable = false)
            : this(taskGuid, titleId, category, icon, thumbnail, int.MaxValue, isRemotable)
        {
        }

        /// <summary>
        /// Constructor used by the tasks with or without a THIRTEEN action.
        /// </summary>
        /// <param name="taskGuid">The guid of the task</param>
        /// <param name="titleId">The string resource id of the tasks.</param>  
        /// <param name="category">
        /// The category of this action (Null - category will not appear in home page)
        /// Use the STR_LIST_CATEGORY... to avoid misspelling 
        /// </param>  
        /// <param name="icon">The small image resource to display in the task panel.</param>
        /// <param name="thumbnail">The large image to display in the thigh action</param>
        /// <param name="order">Deprecated. This parameter must be not used anymore</param>
        /// <param name="isRemotable">Set to true to make the task available for remote execution by Security Center (control commands)</param>
        public TaskAttribute(string taskGuid, string titleId, string category, SmallImage icon, object thumbnail, int order, bool isRemotable = false)
            : this(taskGuid, titleId, category, icon, thumbnail, order, titleId, isRemotable)
        {
        }

        /// <summary>
        /// Constructor used by the tasks with or without a THIRTEEN action.
        /// </summary>
        /// <param name="taskGuid">The guid of the task</param>
        /// <param name="titleId">The string resource id of the tasks.</param>  
        /// <param name="category">
        /// The category of this action (Null - category will not appear in home page)
        /// Use the STR_LIST_CATEGORY... to avoid misspelling 
        /// </param>  
        /// <param name="icon">The small image resource to display in the task panel.</param>
        /// <param name="thumbnail">The large image to display in the thigh action</param>
        /// <param name="order">Deprecated. This parameter must be not used anymore</param>
        /// <param name="isRemotable">Set to true to make the task available for remote execution by Security Center (control commands)</param>
        public TaskAttribute(string taskGuid, string titleId, string category, SmallImage icon, object thumbnail, int order, string descriptionId, bool isRemotable = false)
        {
            m_guidTask = new Guid(taskGuid);
            TitleId = titleId;
            DescriptionId = descriptionId;

            if (!String.IsNullOrEmpty(category))
            {
                Category = new Guid(category);
            }

            m_iconId = icon;
            m_thumbnailId = (Enum)thumbnail;
            Order = order;
            IsRemotable = isRemotable;
        }

        /// <summary>
        /// Constructor used by the tasks with or without a THIRTEEN action.
        /// </summary>
        /// <param name="taskGuid">The guid of the task</param>
        /// <param name="titleId">The string resource id of the tasks.</param>  
        /// <param name="category">
        /// The category of this action (Null - category will not appear in home page)
        /// Use the STR_LIST_CATEGORY... to avoid misspelling 
        /// </param>  
        /// <param name="icon">The small image resource to display in the task panel.</param>
        /// <param name="thumbnail">The large image to display in the thigh action</param>
        /// <param name="order">Deprecated. This parameter must be not used anymore</param>
        /// <param name="technology">The underlying hardware technology that is required by this task</param>
        /// <param name="isRemotable">Set to true to make the task available for remote execution by Security Center (control commands)</param>
        public TaskAttribute(string taskGuid, string titleId, string category, SmallImage icon, object thumbnail, int order, string descriptionId, TechnologyType technology, bool isRemotable = false)
        {
            m_guidTask = new Guid(taskGuid);
            TitleId = titleId;
            DescriptionId = descriptionId;

            if (!String.IsNullOrEmpty(category))
            {
                Category = new Guid(category);
            }

            m_iconId = icon;
            m_thumbnailId = (Enum)thumbnail;
            Order = order;
            IsRemotable = isRemotable;
            m_technology = technology;
            m_hierarchy = string.Empty;
        }

        /// <summary>
        /// Constructor used by the Trap Demo task, which is hosted as a user control by Config Tool.
        /// </summary>
        /// <param name="taskGuid">The guid of the task</param>
        /// <param name="icon">The small image resource to display in the task panel.</param>
        /// <param name="thumbnail">The large image to display in the thigh action</param>
        public TaskAttribute(string taskGuid, SmallImage icon, object thumbnail) : this(taskGuid, null, icon, thumbnail) { }
    }
}
