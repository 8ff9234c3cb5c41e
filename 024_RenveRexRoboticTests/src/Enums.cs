namespace RenveRex.RoboticTests
{
    /// <summary>
    /// Names are stored as text with underscores replaced by spaces, so renaming a member breaks
    /// matching against rows already logged.
    /// </summary>
    public enum LogStepEnum
    { 
        APP_OPEN,
        INSTANCE_OPEN,
        INSTANCE_DEPLOY_AND_PROCESS_ALL,
        EXECUTE_INSTALL,
        COMMON_INFO,
        CONTENT_TEST_RESULT,
        INSTANCE_DELETE,
        INSTANCE_CREATE,
        DOWNLOAD_COMPLETE,
        INSTANCE_NAME_UPDATED,
        SSIS_CONNECTED,
        DATA_SOURCE_VERSION_CHANGE,
        SETUP_INSTANACE_CHANGE,
        TEST_SQL_SOURCE_CONNECTION,
        TEST_AX_SERVICES_CONNECTION,
        ADD_DATA_SOURCE,
        COMPANIES_DATA_SAVED,
        MODULE_STEP,
        MODEL_HEALTH_CHECK,
        METADATA_STEP,
        CUBEWIZARD_OPEN,
        GENERATE_ALL_CUBES_SCRIPTS,
        PROCESSING_START,
        PROCESSING_END,
        SQL_TEST,
        TEST_DATA_LAKE_CONNECTION,
        TEST_SYNAPSE_SERVER,
        COMAPARE_DATA_LAKE_TABLE,
        DIMENSIONWIZARD_OPEN,
        UPDATE_DIMENSION,
        UPDATE_FACT,
        INSTANCE_DEPLOY_ALL,
        DSAInitializationProcess
    }

    /// <summary>
    /// Stored by name and parsed back with Enum.Parse, so members must not be renamed.
    /// </summary>
    public enum LogTypeEnum
    { 
        INFO,
        ERROR,
        WARNING
    }
}
