/*
 * Carries a flattened employee row as plain strings: document number, name, position, department,
 * city, section, specialty, unit, and office with its code.
 */
namespace EvbeLio.PP.Entidades
{
    public class EmpleadosActivosWelvatec_VPP
    {
        public string Numdocumento { get; set; }
        public string Empleado { get; set; }
        public string CargoEmpresa { get; set; }
        public string Departamento { get; set; }
        public string Ciudad { get; set; }
        public string Seccional { get; set; }
        public string Especialidad { get; set; }
        public string Dependencia { get; set; }
        public string Despacho { get; set; }
        public string CodDespacho { get; set; }
    }
}
