/*
 * Describes one task type for the patrol menus: the constructor records the type, and Initialize
 * reads its TaskAttribute to fill the identifier, category, order, localized name and description,
 * icon and thumbnail. Until Initialize runs, or when the type has no TaskAttribute, every property
 * except Type keeps its default, so IsValid stays false.
 */
using System;
using System.Windows.Media;
using Lantedor.QualaZo.Resource.Images;
using Lantedor.QualaZo.Resource.Strings;
namespace Lantedor.QualaZo.Patroller.Common.Tasks
{
	public class TaskDescriptorBase : ITaskDescriptorBase
	{
		public Guid Category { get; protected set; }

		public string Description { get; protected set; }

		public ImageSource Icon { get; protected set; }

		public Guid Identifier { get; protected set; }

		/// <summary>
		/// Becomes true only after ExtractTaskAttribute copied a non-empty Guid from the attribute.
		/// </summary>
		public bool IsValid => Identifier != Guid.Empty;

		public virtual bool IsVisible => true;

		public string Name { get; protected set; }

		public int Order { get; protected set; }

		public ImageSource Thumbnail { get; protected set; }

		public Type Type { get; protected set; }

		public TaskDescriptorBase(Type taskType)
		{
			Type = taskType;
		}

		public virtual void Initialize()
		{
			ExtractTaskAttribute();
		}

		public override string ToString()
		{
			// The Guid prints without braces and in upper case, so it will not match the braced
			// TaskGuids string constants character for character.
			return $"{Identifier.ToString().ToUpper()} => {Order} '{Name}' - {Type.Name} \"{Icon}\"";
		}

		protected virtual void ExtractTaskAttribute()
		{
			// inherit: false means a subclass without its own TaskAttribute is left unfilled, and
			// only the first attribute is read.
			object[] customAttributes = Type.GetCustomAttributes(typeof(TaskAttribute), inherit: false);
			if (customAttributes.Length != 0)
			{
				TaskAttribute taskAttribute = (TaskAttribute)customAttributes[0];
				Identifier = taskAttribute.Guid;
				Category = taskAttribute.Category;
				Order = taskAttribute.Order;
				Name = LanguageHelper.GetString(taskAttribute.TitleId);
				Description = LanguageHelper.GetString(taskAttribute.DescriptionId);
				Icon = ImageProvider.GetImageSource(taskAttribute.IconId);
				Thumbnail = ImageProvider.GetImageSource(taskAttribute.ThumbnailId);
			}
		}
	}
}
