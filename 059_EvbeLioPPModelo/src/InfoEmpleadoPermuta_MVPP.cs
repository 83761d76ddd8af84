/*
 * Flat row describing one employee binding for a permuta. It covers the employee, the binding
 * detail, position and acting position, dependency, contracting level, locality, institution,
 * site, area, cost center, branch and educational areas. Each is mostly a code beside its display
 * name, with no behavior. Most fields have NOM_ and TER_ counterparts in Permuta_E, though
 * CODEMPLEADO there is a string.
 */
namespace EvbeLio.PP.Modelo
{
    public class InfoEmpleadoPermuta_MVPP
    {
        public decimal CODEMPLEADO { get; set; }
        public string EMPLEADO { get; set; }
        public decimal VINCULACIONDET { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public string CODCARGOEMPRESA { get; set; }
        public string CODDEPENDENCIA { get; set; }
        public decimal TIPOREG { get; set; }
        public string DEPENDENCIA { get; set; }
        public string CODPADRE { get; set; }
        public string CARGOEMPRESA { get; set; }
        public decimal CODESQUEMA { get; set; }
        public string ESQUEMA { get; set; }
        /// <summary>
        /// CODENCARGO and its related fields are plain strings, so an employee without an acting
        /// position can only show that as null or empty text.
        /// </summary>
        public string CODENCARGO { get; set; }
        public string CARGOENCARGO { get; set; }
        public string CODDEPENDENCIAENCARGO { get; set; }
        public string DEPENDENCIAENCARGO { get; set; }
        public decimal CODNIVELCONTRATACION { get; set; }
        public string NIVELCONTRATACION { get; set; }
        public string CODLOCALIDAD { get; set; }
        public string LOCALIDAD { get; set; }
        public string CODINSTITUCION { get; set; }
        public string INSTITUCION { get; set; }
        public string CODSEDE { get; set; }
        public string SEDE { get; set; }
        public string CODAREA { get; set; }
        public string AREA { get; set; }
        /// <summary>
        /// Decimal codes such as CODVINCULACIONESTADO, CODSUCURSAL and the educational area codes
        /// read 0 when unset, while the string codes read null.
        /// </summary>
        public decimal CODVINCULACIONESTADO { get; set; }
        public string VINCULACIONESTADO { get; set; }
        public string CODCENTROCOSTO { get; set; }
        public string CENTROCOSTO { get; set; }
        public decimal CODSUCURSAL { get; set; }
        public string SUCURSAL { get; set; }
        public decimal CODAREAEDUCATIVA { get; set; }
        public string AREAEDUCATIVA { get; set; }
        public decimal CODAREAEDUCATIVATECNICA { get; set; }
        public string AREAEDUCATIVATECNICA { get; set; }
        /// <summary>
        /// OTRAAREAEDUCATIVATECNICA has no code partner, unlike the other educational area fields.
        /// </summary>
        public string OTRAAREAEDUCATIVATECNICA { get; set; }
    }
}
