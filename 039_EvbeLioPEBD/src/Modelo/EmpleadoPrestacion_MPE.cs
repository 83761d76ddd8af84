namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Registro de EMPLEADOPRESTACION_TPE, con las columnas que leen y escriben las clases BD de prestaciones.
    /// </summary>
    public class EmpleadoPrestacion_MPE
    {
        public decimal CODEMPLEADO { get; set; }
    }
}
