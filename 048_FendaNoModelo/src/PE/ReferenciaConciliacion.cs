/*
 * Exposes a conciliation, keyed only by CodConciliacion, through IEscalamientoReferenciable;
 * AsignarReferencias sets that key and the other methods return it as an array or as text.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class ReferenciaConciliacion : IEscalamientoReferenciable
    {
        public string CodConciliacion { get; set; }

        public string[] Referencias { get; set; }

        public void AsignarReferencias(string[] referencias)
        {
            // Only the first entry is kept; an empty array throws ArgumentException, and a null
            // one throws on Length.
            if (referencias.Length < 1)
                throw new ArgumentException("La prestacion necesita CodConciliacion");
            CodConciliacion = referencias[0];
        }

        public string[] ObtenerReferencia()
        {
            return [CodConciliacion];
        }

        public string ObtenerReferenciaPrincipalTexto()
        {
            // The main text is the raw code, so it is null until a code has been assigned.
            return CodConciliacion;
        }

        public string ObtenerTipoReferencia()
        {
            return "Código Conciliación";
        }

        public EnumTipoOrigenEscalamiento TipoOrigen { set; get; } = EnumTipoOrigenEscalamiento.Conciliacion;
    }
}
