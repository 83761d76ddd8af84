/*
 * Exposes a vinculación, keyed only by CodVinculacion, through IEscalamientoReferenciable;
 * AsignarReferencias sets the code and the other methods return it as an array or as text.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class ReferenciaVinculacion : IEscalamientoReferenciable
    {
        public string CodVinculacion { get; set; }

        public string[] Referencias { get; set; }

        public void AsignarReferencias(string[] referencias)
        {
            // Keeps index 0 and ignores the rest; an empty array throws ArgumentException and a
            // null array throws on Length.
            if (referencias.Length < 1)
                throw new ArgumentException("La vinculacion necesita CodVinculacion");
            CodVinculacion = referencias[0];
        }

        public string[] ObtenerReferencia()
        {
            return [CodVinculacion];
        }

        public string ObtenerReferenciaPrincipalTexto()
        {
            // Returns the code itself, which is null until it has been assigned.
            return CodVinculacion;
        }

        public string ObtenerTipoReferencia()
        {
            return "Número Vinculacion";
        }

        public EnumTipoOrigenEscalamiento TipoOrigen { set; get; } = EnumTipoOrigenEscalamiento.Vinculacion;
    }
}
