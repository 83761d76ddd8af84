/*
 * Row shape for an employee engagement detail, pairing codes with their display names for
 * position, acting position, dependency, scheme and labor situation. RETIROFECHA and CODCARGOTIPO
 * are nullable, so a detail can carry no retirement date. CAUSARETIRO is free text.
 */
using System;

namespace EvbeLio.PP.Modelo
{
    public class EmpleadoVinculacionDet_MPP
    {
        public decimal CODEMPLEADO { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal VINCULACIONDET { get; set; }
        public string CODCARGOEMPRESA { get; set; }
        public string CARGO { get; set; }
        public string CODENCARGO { get; set; }
        public string CARGOENCARGO { get; set; }
        public string CODDEPENDENCIA { get; set; }
        public string DEPENDENCIA { get; set; }
        public string EMPLEADO { get; set; }
        public decimal CODESQUEMA { get; set; }
        public string ESQUEMA { get; set; }
        public decimal CODSITUACIONLABORAL { get; set; }
        public string SITUACIONLABORAL { get; set; }
        public DateTime? RETIROFECHA { get; set; }
        public decimal? CODCARGOTIPO { get; set; }
        public string CAUSARETIRO { get; set; }
    }
}
