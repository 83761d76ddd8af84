/*
 * Maps Post, Put and Get to Enumerador instances with ids 1 to 3, which are looked up by name or
 * id through List() and Single.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FendaNo.Comun.Enums;

namespace  FendaNo.Comun.Enums
{
    public class MetodosHttpEnum : Enumerador
    {
        public MetodosHttpEnum(int id, string nombre) : base(id, nombre)
        {
        }

        public static IEnumerable<MetodosHttpEnum> List() => new[] { Post, Put, Get };

        public static MetodosHttpEnum FromString(string roleString)
        {
            // Case-insensitive, so "GET" returns Get, while an unlisted name such as "Delete"
            // makes Single throw.
            return List().Single(r => string.Equals(r.Nombre, roleString, StringComparison.OrdinalIgnoreCase));
        }

        public static MetodosHttpEnum FromValue(int value)
        {
            return List().Single(r => r.Id == value);
        }
        public static MetodosHttpEnum Post = new MetodosHttpEnum(1, "Post");
        public static MetodosHttpEnum Put = new MetodosHttpEnum(2, "Put");
        public static MetodosHttpEnum Get = new MetodosHttpEnum(3, "Get");
    }
}
