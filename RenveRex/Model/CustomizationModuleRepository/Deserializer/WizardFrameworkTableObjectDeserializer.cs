/*
 * Restores links from a framework table object, just read from JSON, to a
 * DataSource4Customization. SetPropertiesAfterJsonDeserialization dispatches on the object's exact
 * runtime type. A HelpTableObject is rebound through its SetObjectAfterDeserialization, and any
 * other type returns false.
 */
using RenveRex.Utility.LoggerService.WizardLog;
using Newtonsoft.Json;
using RenveRex.Model.CustomizationModuleRepository.Framework;
using static RenveRex.Model.CustomizationModuleRepository.Stage;

namespace RenveRex.Model.CustomizationModuleRepository.Deserializer
{
    public class WizardFrameworkTableObjectDeserializer
    {
        private FrameworkTableObject FrameworkTableObject { get; }
        private IBI4LogService WizardLog { get; }
        private DataSource4Customization DataSource { get; }

        public WizardFrameworkTableObjectDeserializer(FrameworkTableObject frameworkTableObject, IBI4LogService wizardLog, DataSource4Customization dataSource)
        {
            FrameworkTableObject = frameworkTableObject;
            WizardLog = wizardLog;
            DataSource = dataSource;
        }

        public bool SetPropertiesAfterJsonDeserialization()
        {
            var type = FrameworkTableObject.GetType();
            // The check compares types exactly, so a class derived from HelpTableObject also falls
            // through to false.
            if (type == typeof(HelpTableObject)) return SetHelpTableObjectPropertiesAfterDeserialization();

            return false;
        }

        private bool SetHelpTableObjectPropertiesAfterDeserialization()
        {
            var hTable = FrameworkTableObject as HelpTableObject;
            return hTable.SetObjectAfterDeserialization(DataSource);
        }
        
    }
}
