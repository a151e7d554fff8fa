using System;
using System.Collections;
using System.Collections.Generic;

namespace Bralerio.Shared
{
    /// <summary>
    /// The named values of one data-layer call, looked up by name regardless of case.
    /// </summary>
    public class DBParameters : IEnumerable<DBParameter>
    {
        #region Private Variables

        private readonly List<DBParameter> parameters = new List<DBParameter>();

        #endregion

        #region Public Functions

        public void Add(DBParameter parameter)
        {
            parameters.Add(parameter);
        }

        /// <summary>
        /// The parameter of that name, or null when there is none.
        /// </summary>
        public DBParameter Item(string name)
        {
            return parameters.Find(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerator<DBParameter> GetEnumerator()
        {
            return parameters.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
