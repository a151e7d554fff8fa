namespace Bralerio.Shared
{
    /// <summary>
    /// One named value handed to or back from the data layer. DataLib binds it as the
    /// parameter @Name.
    /// </summary>
    public class DBParameter
    {
        #region Constructor

        public DBParameter(string name, object value)
        {
            Name = name;
            Value = value;
        }

        #endregion

        #region Properties

        public string Name { get; private set; }

        public object Value { get; set; }

        #endregion
    }
}
