/*
 * Describes one document attached to a certification: type, file names, path, validity flag,
 * existence count and observation.
 */
namespace FendaNo.Modelo.PE
{
    public class CertificacionDocumento_M
        {
            public decimal CodCertificacion { get; set; }
            public decimal CodTipodocumento { get; set; }
            public string TipoDocumento { get; set; }
            public string Nombre { get; set; }
            public string NombreOriginal { get; set; }
            public string Ruta { get; set; }
            public string EsValido { get; set; }
            /// <summary>
            /// Existe is an int here, while BonoDocumento holds its same-named field as a decimal.
            /// </summary>
            public int Existe { get; set; }
            public string Observacion { get; set; }


        }
}
