/*
 * Exposes an employee's basic data, keyed only by CodEmpleado, through IEscalamientoReferenciable;
 * AsignarReferencias sets the code and the other methods return it as an array or as text.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class ReferenciaDatosBasicos : IEscalamientoReferenciable
    {
        public string CodEmpleado { get; set; }

        public string[] Referencias { get; set; }

        public void AsignarReferencias(string[] referencias)
        {
            // Reads index 0 only, so ["7", "x"] sets CodEmpleado to "7"; an empty array throws
            // ArgumentException.
            if (referencias.Length < 1)
                throw new ArgumentException("La prestacion necesita CodEmpleado");
            CodEmpleado = referencias[0];
        }

        public string[] ObtenerReferencia()
        {
            return [CodEmpleado];
        }

        public string ObtenerReferenciaPrincipalTexto()
        {
            // Returns CodEmpleado unchanged, which is null before assignment.
            return CodEmpleado;
        }

        public string ObtenerTipoReferencia()
        {
            return "Código Empleado";
        }
        
        public EnumTipoOrigenEscalamiento TipoOrigen { set; get; } = EnumTipoOrigenEscalamiento.Empleado;
    }
}
