/*
 * Defines the four HTTP methods as MetodosHttpEnum instances and looks them up by name or by id.
 */
using System.Collections.Generic;
using System.Linq;

namespace EVROLIN.HG.Proceso.ClienteHttp
{
    /// <summary>
    /// Class-based enumeration. ClienteApiGALBEDEX switches on Nombre, so these names must stay
    /// "Post", "Put", "Get" and "Delete".
    /// </summary>
    public class MetodosHttpEnum : Enumerador
    {
        /// <summary>
        /// Ids 1 to 4 are the values FromValue accepts.
        /// </summary>
        public static MetodosHttpEnum Post = new MetodosHttpEnum(1, nameof(Post));
        public static MetodosHttpEnum Put = new MetodosHttpEnum(2, nameof(Put));
        public static MetodosHttpEnum Get = new MetodosHttpEnum(3, nameof(Get));
        public static MetodosHttpEnum Delete = new MetodosHttpEnum(4, nameof(Delete));

        /// <summary>
        /// The constructor is public, but ClienteApiGALBEDEX rejects any instance whose name is not
        /// one of the four here.
        /// </summary>
        public MetodosHttpEnum(int id, string nombre)
            : base(id, nombre)
        {
        }

        public static IEnumerable<MetodosHttpEnum> List() => new[] { Post, Put, Get, Delete };

        /// <summary>
        /// Matches ignoring case, so "get" returns Get; Single throws InvalidOperationException
        /// when nothing matches, which includes null.
        /// </summary>
        public static MetodosHttpEnum FromString(string roleString)
        {
            return List().Single(r => string.Equals(r.Nombre, roleString, System.StringComparison.OrdinalIgnoreCase));
        }

        public static MetodosHttpEnum FromValue(int value)
        {
            return List().Single(r => r.Id == value);
        }

    }
}
