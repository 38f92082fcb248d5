/*
 * Picks a display template for detail entries by the type of their value. DateTime values get the
 * date template and byte arrays get the image template. Everything else, including items that are
 * not string-to-object pairs, gets the string template.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
namespace MultiCameraReadFuserViewer
{
    public class ReadDataDetailValueDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate StringDataTemplate { get; set; }

        public DataTemplate DateTimeDataTemplate { get; set; }

        public DataTemplate ImageStreamDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (!(item is KeyValuePair<string, object>))
                return StringDataTemplate;
            KeyValuePair<string, object> keyValuePair = (KeyValuePair<string, object>)item;
            switch (keyValuePair.Value)
            {
                case DateTime _:
                    return DateTimeDataTemplate;
                // Byte arrays are the input that ImageStreamToImageSourceConverter decodes into
                // images.
                case byte[] _:
                    return ImageStreamDataTemplate;
                default:
                    return StringDataTemplate;
            }
        }
    }
}
