/*
 * Groups, for one person of a pension, the pensioner, pension, vinculación, detail, employee,
 * employee view and bank account records, drawn from several namespaces. It also carries loose
 * text fields such as type, state, bank and branch. Those strings are set on their own, and
 * nothing here keeps them in step with the coded records above them.
 */
namespace EvbeLio.PP.Modelo
{
    public class PensionadoPersona_M
    {
        public FendaNo.Modelo.Pensionado.Pensionado_MPP Pensionado { get; set; }
        public Pension_MPP Pension { get; set; }
        public FendaNo.Modelo.PE.PEParticular.Vinculacion_MPP Vinculacion { get; set; }
        public VinculacionDet_MPP VinculacionDet { get; set; }
        public FendaNo.Modelo.Particular.FM.Empleado_MPP Empleado { get; set; }
        public Empleado_MVPP EmpleadoVista { get; set; }
        public CuentaBancaria_MPP CuentaBancaria { get; set; }
        public string TipoDocumento { get; set; }
        public string PensionadoTipo { get; set; }
        public string TipoPrestacion { get; set; }
        public string VinculacionEstado { get; set; }
        public string CausaRetiro { get; set; }
        public string SituacionLaboral { get; set; }
        public string CentroCosto { get; set; }
        public string Dependencia { get; set; }
        public string Banco { get; set; }
        public string Sucursal { get; set; }
        public string CuentaTipo { get; set; }
        public string TieneDiscapacidad { get; set; }
    }
}
