/*
 * Implements IEscalamientoReferenciable around one string, CodFallos. AsignarReferencias stores
 * the first array element, and the getters return it either as a one-item array or as text.
 */
using FendaNo.Comun;
using System;

namespace FendaNo.Modelo.PE
{
    public class ReferenciaFallos : IEscalamientoReferenciable
    {
        public string? CodFallos { get; set; }

        public EnumTipoOrigenEscalamiento TipoOrigen { get; set; } = EnumTipoOrigenEscalamiento.Fallo;

        public string[] Referencias { get; set; }

        public void AsignarReferencias(string[] referencias)
        {
            // An empty array throws; for {"A","B"} only "A" is kept.
            if (referencias.Length < 1)
                throw new ArgumentException("La prestacion necesita CodFallo");
            CodFallos = referencias[0];
        }

        public string[] ObtenerReferencia()
        {
            return new string[] { CodFallos };
        }

        public string ObtenerReferenciaPrincipalTexto()
        {
            return CodFallos;
        }

        public string ObtenerTipoReferencia()
        {
            return "Código Fallo";
        }
    }
}
