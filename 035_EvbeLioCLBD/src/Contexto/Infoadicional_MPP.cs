namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Modelo para la tabla INFOADICIONAL_TPP: un valor de informacion adicional del empleado por tipo.
    /// </summary>
    public class Infoadicional_MPP
    {
        public decimal CODEMPLEADO { get; set; }
        public string CODINFOADICIONALTIPO { get; set; }
        public string VALOR { get; set; }
    }
}
