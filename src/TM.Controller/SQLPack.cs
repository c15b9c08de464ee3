namespace TM.Controller
{
    /// <summary>
    /// A SQL statement together with its parameter values
    /// </summary>
    public class SQLPack
    {
        /// <summary>
        /// The statement
        /// </summary>
        public SQLScript SQL { get; } = new SQLScript();

        /// <summary>
        /// The statement's parameter values
        /// </summary>
        public DBParam DBParam { get; } = new DBParam();
    }
}
