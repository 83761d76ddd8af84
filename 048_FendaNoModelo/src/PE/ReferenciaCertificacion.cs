/*
 * Exposes a certification, keyed only by CodCertificacion, through IEscalamientoReferenciable;
 * AsignarReferencias sets that key and the other methods return it as an array or as text.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class ReferenciaCertificacion : IEscalamientoReferenciable
    {
        public string CodCertificacion { get; set; }

        public string[] Referencias { get; set; }

        public void AsignarReferencias(string[] referencias)
        {
            // Only index 0 is used, so extra entries are ignored; an empty array throws
            // ArgumentException and a null array throws on Length.
            if (referencias.Length < 1)
                throw new ArgumentException("La certificacion necesita CodCertificacion");
            CodCertificacion = referencias[0];
        }

        public string[] ObtenerReferencia()
        {
            return [CodCertificacion];
        }

        public string ObtenerReferenciaPrincipalTexto()
        {
            // Returns the stored code as is, which is null if it was never assigned.
            return CodCertificacion;
        }

        public string ObtenerTipoReferencia()
        {
            return "Número Certificació";
        }

        public EnumTipoOrigenEscalamiento TipoOrigen { set; get; } = EnumTipoOrigenEscalamiento.Certificacion;
    }
}
