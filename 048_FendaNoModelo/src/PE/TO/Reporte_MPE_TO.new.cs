/*
 * Holds the settings of one report as a flat record. Flags such as ACTIVO, PERSONALIZABLE,
 * REQUIEREFIRMADIGITAL and ESMANUAL are strings, not bools. PARAMETROS, PESO and COSTO are
 * non-nullable decimals that read 0 when unset, while TIEMPOVIGENCIA is the only nullable number,
 * so null there means no value was given.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class Reporte_MPE_TO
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
    }
}
