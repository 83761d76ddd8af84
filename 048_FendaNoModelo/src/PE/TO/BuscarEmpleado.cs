/*
 * Describes an employee search. Four Campo* properties parallel four values, Tipo, Numero, Codigo
 * and Nombre, alongside a CodBuscar string.
 */
using FendaNo.Modelo.PE.TO;

namespace FendaNo.Modelo.PE.TO
{
    public class BuscarEmpleado
    {
        public string CodBuscar { get; set; }
        public string CampoCodTipoDocumento { get; set; }
        public string CampoNumeroDocumento { get; set; }
        public string CampoCodEmpleado { get; set; }
        public string CampoNombre { get; set; }
        public string Tipo { get; set; }
        public string Numero { get; set; }
        public string Codigo { get; set; }
        public string Nombre { get; set; }

        /// <summary>
        /// This is the only constructor, so every instance is built through it. It copies all nine
        /// arguments straight to their properties in declaration order, with no checks.
        /// </summary>
        public BuscarEmpleado(string codBuscar, string campoCodTipoDocumento, string campoNumeroDocumento, string campoCodEmpleado, string campoNombre, string tipo, string numero, string codigo, string nombre)
        {
            CodBuscar = codBuscar;
            CampoCodTipoDocumento = campoCodTipoDocumento;
            CampoNumeroDocumento = campoNumeroDocumento;
            CampoCodEmpleado = campoCodEmpleado;
            CampoNombre = campoNombre;
            Tipo = tipo;
            Numero = numero;
            Codigo = codigo;
            Nombre = nombre;
        }
    }
}
