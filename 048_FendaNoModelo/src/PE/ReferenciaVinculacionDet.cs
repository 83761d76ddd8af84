/*
 * Exposes a vinculación detail, keyed by a vinculación code and a detail code, through
 * IEscalamientoReferenciable; AsignarReferencias fills both codes and the other methods read them
 * back in the same order as an array or as text.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class ReferenciaVinculacionDet : IEscalamientoReferenciable
    {
        public string CodVinculacionDet { get; set; }
        public string CodVinculacion { get; set; }

        public string[] Referencias { get; set; }

        public void AsignarReferencias(string[] referencias)
        {
            // At least two entries are required: index 0 is CodVinculacion and index 1 is
            // CodVinculacionDet, and further entries are ignored.
            if (referencias.Length < 2)
                throw new ArgumentException("La vinculacion necesita el código detalle vinculacion y el código de vinculacion");
            CodVinculacion = referencias[0];
            CodVinculacionDet = referencias[1];
        }

        public string[] ObtenerReferencia()
        {
            // The output uses the same order as the input, so ["10", "3"] comes back unchanged.
            return [CodVinculacion, CodVinculacionDet];
        }

        public string ObtenerReferenciaPrincipalTexto()
        {
            // Example: CodVinculacion "10" and detail "3" give "10, 3"; a code that was never set
            // renders as empty text.
            return $"{CodVinculacion}, {CodVinculacionDet}";
        }

        public string ObtenerTipoReferencia()
        {
            return "Número Vinculación, Número Vinculación Det:";
        }

        public EnumTipoOrigenEscalamiento TipoOrigen { set; get; } = EnumTipoOrigenEscalamiento.VinculacionDet;
    }
}
