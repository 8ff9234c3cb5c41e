/*
 * Holds a ProcessableMajorObject in a settable AnalyticalObject property so it can be passed
 * wherever an IAnalyticalObjectHolder is expected.
 */
using Microsoft.AnalysisServices;

namespace RenveRex.Localization
{
	public class GeneralProcessableObjectHolder : RenveRex.Interface.Model.Module.Classes.IAnalyticalObjectHolder
	{
		protected ProcessableMajorObject m_object = null;

		public ProcessableMajorObject AnalyticalObject
		{
			get
			{
				return m_object;
			}

			set
			{
				m_object = value;
			}
		}
	}
}
