// Stand-in for Devart dotConnect for MySQL (not served): the change-notification types the App names.
// No notification service is rebuilt: a dependency raises no change.
using System;

namespace Devart.Data.MySql
{
    public class MySqlDependency
    {
        public event EventHandler<MySqlTableChangeEventArgs> OnChange { add { } remove { } }
    }

    public class MySqlTableChangeEventArgs : EventArgs
    {
    }
}
