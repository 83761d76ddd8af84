/*
 * Describes one report definition: name, description, module, type, file, database object and
 * command, preparation and detail level, sort options, parameters, signature group and title,
 * weight, cost, encryption key, optional validity time and barcode.
 */
namespace EvbeLio.PP.Modelo
{
    public class Reporte_MTH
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
        /// Settings such as ACTIVO, PERSONALIZABLE, REQUIEREFIRMADIGITAL, ESMANUAL and PUBLICAR are
        /// kept as strings. TIEMPOVIGENCIA is the only nullable number.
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
        public decimal? TIEMPOVIGENCIA { get; set; }
        public string CODBARRAS { get; set; }
        public string PUBLICAR { get; set; }
    }
}
