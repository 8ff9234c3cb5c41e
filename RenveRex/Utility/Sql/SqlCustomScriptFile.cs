namespace RenveRex.Utility.Sql
{
    /// <summary>
    /// A custom SQL script found in an instance folder: the object it creates and whether it
    /// replaces a standard module object of the same name.
    /// </summary>
    public class SqlCustomScriptFile
    {
        public string ScriptFilePath { get; set; }
        public string FullScript { get; set; }
        public string Name { get; set; }
        public SqlStatementType Type { get; set; }
        public bool IsStdOverride { get; set; }

        public override string ToString()
        {
            return ScriptFilePath;
        }
    }
}
