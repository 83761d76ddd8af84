namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Familiar de un empleado (vista FAMILIAR_VIPP).
    /// </summary>
    public class Familiar_VFP
    {
        public decimal CODEMPLEADO { get; set; }

        public decimal CONSECUTIVO { get; set; }

        public string NUMDOC { get; set; }
    }
}
