/*
 * Flattens what is shown about an employee for a transfer: dependency, linkage state, locality,
 * institution, site, position and grade, contracting level, function, area and scheme, with each
 * code next to its text. Most codes are strings. CODEMPLEADO, CODVINCULACIONESTADO,
 * CODNIVELCONTRATACION and CODESQUEMA are decimal, and CODFUNCION is the only nullable number.
 */
namespace EvbeLio.PP.Modelo
{
    public class InformacionTrasEmp_MVIPP
    {

        
        public decimal CODEMPLEADO { get; set; }
        public string EMPLEADO { get; set; }
        public string CODDEPENDENCIA { get; set; }
        public string DEPENDENCIA { get; set; }
        public decimal CODVINCULACIONESTADO { get; set; }
        public string VINCULACIONESTADO { get; set; }
        public string CODLOCALIDAD { get; set; }
        public string LOCALIDAD { get; set; }
        public string CODINSTITUCION { get; set; }
        public string INSTITUCION { get; set; }
        public string CODSEDE { get; set; }
        public string SEDE { get; set; }
        public string CODCARGOEMPRESA { get; set; }
        public string GRADO { get; set; }
        public string CARGOEMPRESA { get; set; }
        public string ENCARGO { get; set; }
        public decimal CODNIVELCONTRATACION { get; set; }
        public string NIVELCONTRATACION { get; set; }
        public decimal? CODFUNCION { get; set; } // puede ser nulo porque para 2022 NO debe aplicarse el catalogo en su totalidad
        public string FUNCION { get; set; }
        public string AREA { get; set; }
        public decimal CODESQUEMA { get; set; }

    }
}
