/*
 * Makes a separate Cube or Dimension from the object held by an IAnalyticalObjectHolder. It
 * serializes that object to XML in a StringWriter with Utils.Serialize, then reads the text back
 * with Utils.Deserialize into a newly created instance. Both methods follow the same steps and
 * differ only in the target type.
 */
using RenveRex.Interface.Model.Module.Classes;
using Microsoft.AnalysisServices;
using System.IO;
using System.Xml;

namespace RenveRex.Localization
{
	/// <summary>
	/// This class is used to create copies of analytical objects that can be edited
	/// </summary>
	class EditableAnalyticalObjectBuilder
	{
		public static Cube
		CreateEditableCube(IAnalyticalObjectHolder objHolder)
		{
			Cube retCube = new Microsoft.AnalysisServices.Cube();

			StringWriter sw = new StringWriter();
			using (XmlWriter xw = new XmlTextWriter(sw))
			{
				Utils.Serialize(xw, objHolder.AnalyticalObject, true);

				using (XmlReader xr = System.Xml.XmlReader.Create(new StringReader(sw.ToString())))
				{
					// Because of the as cast, a result that is not a Cube comes back as null
					// rather than the empty Cube created above.
					retCube = Utils.Deserialize(xr, retCube) as Cube;
				}
			}

			return retCube;
        }

        public static Dimension CreateEditableDimension(IAnalyticalObjectHolder objHolder)
        {
            Dimension retDim = new Dimension();

            StringWriter sw = new StringWriter();
            using (XmlWriter xw = new XmlTextWriter(sw))
            {
                Utils.Serialize(xw, objHolder.AnalyticalObject, true);

                using (XmlReader xr = System.Xml.XmlReader.Create(new StringReader(sw.ToString())))
                {
                    retDim = Utils.Deserialize(xr, retDim) as Dimension;
                }
            }

            return retDim;
        }
    }
}
