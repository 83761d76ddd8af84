/*
 * Exposes a prestación, keyed only by CodPrestacion, through IEscalamientoReferenciable;
 * AsignarReferencias sets the code and the other methods return it as an array or as text.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class ReferenciaPrestacion : IEscalamientoReferenciable
    {
        public string CodPrestacion { get; set; }

        public string[] Referencias { get; set; }
        
        public void AsignarReferencias(string[] referencias)
        {
            // Requires at least one entry and keeps only the first; a null array throws on Length
            // before this check.
            if (referencias.Length < 1)
                throw new ArgumentException("La prestacion necesita CodPrestacion");
            CodPrestacion = referencias[0];
        }

        public string[] ObtenerReferencia()
        {
            return [CodPrestacion];
        }
        public string ObtenerReferenciaPrincipalTexto()
        {
            // The code is returned without formatting, so an unassigned reference yields null.
            return CodPrestacion;
        }

        public string ObtenerTipoReferencia()
        {
            return "Código Prestación";
        }
        public EnumTipoOrigenEscalamiento TipoOrigen { set; get; } = EnumTipoOrigenEscalamiento.Prestacion;
    }
}
