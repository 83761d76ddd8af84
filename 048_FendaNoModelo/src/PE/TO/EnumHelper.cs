/*
 * Abstract base for enum-like classes that pairs an integer Id with a display Nombre. Instances
 * print as Nombre and sort by Id.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public abstract class EnumHelper : IComparable
    {
        public int Id { get; private set; }
        public string Nombre { get; private set; }

        protected EnumHelper()
        {
        }

        protected EnumHelper(int id, string nombre)
        {
            Id = id;
            Nombre = nombre;
        }

        public override string ToString() => Nombre;

        public int CompareTo(object obj)
        {
            // Throws if obj is null or is not an EnumHelper.
            return Id.CompareTo(((EnumHelper)obj).Id);
        }
    }
}
