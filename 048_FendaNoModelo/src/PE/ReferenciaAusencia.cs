/*
 * Exposes an absence, keyed by an employee code and an absence sequence code, through
 * IEscalamientoReferenciable; AsignarReferencias fills both keys and the other methods read them
 * back as an array or as text.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class ReferenciaAusencia : IEscalamientoReferenciable
    {
        public string CodEmpleado { get; set; }
        public string CodSecuencia { get; set; }  
        public string[] Referencias { get; set; }

        public void AsignarReferencias(string[] referencias)
        {
            // Needs at least two entries: index 0 becomes CodEmpleado and index 1 CodSecuencia,
            // and any further entries are ignored; a null array throws on Length.
            if (referencias.Length < 2)
                throw new ArgumentException("La ausencia necesita Codigo de vinculacion y el número de secuencia");
            CodEmpleado = referencias[0];
            CodSecuencia = referencias[1];
        }

        public string[] ObtenerReferencia()
        {
            // Returns a new array in the order AsignarReferencias reads it, so the result can be
            // passed back in.
            return [CodEmpleado, CodSecuencia];
        }

        public string ObtenerReferenciaPrincipalTexto()
        {
            // Example: employee "12" with sequence "3" gives "12, 3"; a part that was never set
            // renders as empty text.
            return $"{CodEmpleado}, {CodSecuencia}";
        }

        public string ObtenerTipoReferencia()
        {
            return "Código Empleado, Código Secuencia Ausencia";
        }

        public EnumTipoOrigenEscalamiento TipoOrigen { set; get; } = EnumTipoOrigenEscalamiento.Ausencia;
    }
}
