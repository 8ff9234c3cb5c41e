/*
 * Derives from Project, adding no members of its own.
 */
using System.Xml.Serialization;

namespace RenveRex.Azure.DataEntity
{
    public class TemplateProj : Project
    {
       
    }
}
