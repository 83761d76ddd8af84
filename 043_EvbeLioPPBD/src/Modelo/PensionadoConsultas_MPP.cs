namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Beneficiario de un pensionado, como lo devuelve la consulta de EmpleadoBD.CargarBeneficiarioPensionados.
    /// </summary>
    public class PensionadoBeneficiarios_MPP
    {
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        public string NUMBENEFICIARIO { get; set; }
        public string TDCBENEFICIARIO { get; set; }
    }

    /// <summary>
    /// Nomina de un pensionado, como la devuelve EmpleadoBD.CargarListaCodNominasPensionado.
    /// </summary>
    public class PensionadoNomina
    {
        public decimal CODNOMINA { get; set; }
        public string DESCRIPCION { get; set; }
    }

    /// <summary>
    /// Vinculacion de un pensionado, como la devuelve EmpleadoBD.CargarListaCodNumvinculacionPensionado.
    /// </summary>
    public class PensionadoNumVinculacion
    {
        public decimal NUMVINCULACION { get; set; }
        public string PENSIONTIPO { get; set; }
        public string NUMERORESOLUCION { get; set; }
        public string FECHARESOLUCION_FORMATO { get; set; }
        public string ESTADO { get; set; }
    }
}
