/*
 * Declares an empty class with only a parameterless constructor and no state.
 */
using System.Data.SqlClient;

namespace braneVel
{
    class Common
    {
        public Common()
        {
        }
    }
}
