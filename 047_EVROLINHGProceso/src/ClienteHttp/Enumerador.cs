/*
 * Base for class-style enumerations that carry an integer Id and a display Nombre and are ordered
 * by Id.
 */
using System;

namespace EVROLIN.HG.Proceso.ClienteHttp
{
    public abstract class Enumerador : IComparable
    {
        public int Id { get; private set; }
        public string Nombre { get; private set; }

        protected Enumerador() { }

        protected Enumerador(int id, string nombre)
        {
            Id = id;
            Nombre = nombre;
        }

        public override string ToString() => Nombre;

        /// <summary>
        /// Throws InvalidCastException for an object of another type and NullReferenceException for
        /// null.
        /// </summary>
        public int CompareTo(object other) => Id.CompareTo(((Enumerador)other).Id);
    }
}
