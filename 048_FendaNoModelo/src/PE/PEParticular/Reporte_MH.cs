/*
 * Describes one report definition keyed by CODREPORTE: module, type, file, database object and
 * command, detail level, sort options, signature group and title, weight, cost and barcode data.
 * It has no behaviour; how each field is used is decided by the code that loads the report.
 */
namespace FendaNo.Modelo.PE.PEParticular
{
    public class Reporte_MH
    {
        public decimal CODREPORTE { get; set; }

        public string REPORTE { get; set; }

        
        public string DESCRIPCIONL { get; set; }

        public string CODMODULO { get; set; }

        public string TIPO { get; set; }
        
        public string ARCHIVO { get; set; }
        
        public string OBJETOBD { get; set; }
        
        public string PREPARAR { get; set; }
        
        public string NIVELDETALLE { get; set; }

        public string OPCIONESORDENAR { get; set; }

        /// <summary>
        /// ACTIVO, PERSONALIZABLE, REQUIEREFIRMADIGITAL and ESMANUAL are strings, not bools, so
        /// their accepted values are fixed only by the code that reads them.
        /// </summary>
        public string ACTIVO { get; set; }

        public string COMANDOBD { get; set; }

        
        public decimal PARAMETROS { get; set; }
        
        public string CODFIRMAGRUPO { get; set; }

        public string CODFIRMATITULO { get; set; }

        public decimal PESO { get; set; }
        
        public string PERSONALIZABLE { get; set; }
        
        public string REQUIEREFIRMADIGITAL { get; set; }
        
        public string ESMANUAL { get; set; }
        
        public decimal COSTO { get; set; }
        
        public string CODCONSULTAHABILITA { get; set; }

        public string CLAVEENCRIPCION { get; set; }


        /// <summary>
        /// TIEMPOVIGENCIA is the only nullable number here; an unset PESO, COSTO or PARAMETROS
        /// reads as 0.
        /// </summary>
        public decimal? TIEMPOVIGENCIA { get; set; }

        public string CODBARRAS { get; set; }
    }
}
