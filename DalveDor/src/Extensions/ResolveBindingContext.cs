using Microsoft.Maui.Controls.Xaml;
using System;

namespace DalveDor.Extensions
{
    /// <summary>
    /// Clase para la resolución de la vinculación en el caso de utilizar DataTemplateSelector con x:DataType
    /// </summary>
    public class ResolveBindingContext : IMarkupExtension
    {
        /// <summary>
        /// Set from XAML but never read here.
        /// </summary>
        public object TypeArguments { get; set; }
        /// <summary>
        /// Returns a new empty object on every call, so any binding that uses this extension gets a
        /// plain object.
        /// </summary>
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return new object();
        }
    }
}
