/*
 * Holds property data for one CODPRESTACIONECONOMICA: a CODTIPOVIVIENDA code matching
 * TipoVivienda_MPE, a registration string, the owner's document and name, four flags, and a
 * non-nullable VALOR.
 */
namespace FendaNo.Modelo.PE.PEParticular
{
    public class InformacionVivienda_MPE
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }

        public decimal CODTIPOVIVIENDA { get; set; }

        public string MATRICULAINMOBILIARIA { get; set; }

        public decimal CODTIPODOCUMENTO { get; set; }

        public decimal NUMDOCUMENTO { get; set; }

        public string NOMBRE { get; set; }

        /// <summary>
        /// The four ES* flags are strings, not booleans, so the allowed values are set only by the
        /// code that fills and reads them.
        /// </summary>
        public string ESRESGUARDO { get; set; }

        public string ESLIBREEMBARGO { get; set; }

        public string ESVIVIENDAFAMILIAR { get; set; }

        public string ESPATRIMONIOFAMILIAR { get; set; }

        public decimal VALOR { get; set; }
    }
}
