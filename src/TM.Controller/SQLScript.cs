using System;
using System.Collections.Generic;

namespace TM.Controller
{
    /// <summary>
    /// A SQL statement built one fragment at a time
    /// </summary>
    public class SQLScript
    {
        private readonly List<string> lstFragment = new List<string>();

        /// <summary>
        /// Each assignment adds a fragment to the statement; reading gives the whole statement,
        /// one fragment a line
        /// </summary>
        public string SQL
        {
            get { return string.Join(Environment.NewLine, lstFragment); }
            set { lstFragment.Add(value); }
        }
    }
}
