/*
 * Names three operation kinds, each with an explicit integer value.
 */
namespace ELREREX.Classes
    {
    public enum Operation_Types
        {
        add = 1,
        /// <summary>
        /// Numeric order is add, update, delete, unlike declaration order.
        /// </summary>
        delete = 3,
        update = 2
        }
    }
