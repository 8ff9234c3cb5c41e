using System;
using System.ComponentModel.Composition;

namespace RenveRex.Model.UI
{
    /// <summary>
    /// Exports a view model to the view model locator, with the view model's type as metadata.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ViewExportAttribute : ExportAttribute, IViewExportAttribute
    {
        public ViewExportAttribute(Type type) : base(typeof(IViewModel))
        {
            Type = type;
        }

        public Type Type { get; private set; }
    }
}
