/*
 * Contract exposing one System.Type value through its Type property.
 */
using System;

namespace RenveRex.Model.UI
{
    public interface IViewExportAttribute
    {
        Type Type { get; }
    }
}
