/*
 * Base for enumeration-like classes that carry an Id and a display Nombre, print as Nombre and
 * sort by Id.
 */
using System;

namespace EVROLIN.HG.Comun
{
    public abstract class  EnumHelper : IComparable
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

        /// <summary>
        /// The cast throws InvalidCastException when obj is not an EnumHelper.
        /// </summary>
        public int CompareTo(object obj)
        {
            return Id.CompareTo(((EnumHelper)obj).Id);
        }
    }
}
