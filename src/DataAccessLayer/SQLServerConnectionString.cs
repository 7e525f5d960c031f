/*
 * Declares an empty class with no state and no behavior.
 */
namespace WinPOS.DataAccessLayer
{
    public class SQLServerConnectionString
    {
        public SQLServerConnectionString()
        {
        }
    }
}
