namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Registro de CIUDAD_TH, con las columnas que leen y escriben las clases BD de prestaciones.
    /// </summary>
    public class Ciudad_MPE
    {
        public decimal CODCIUDAD { get; set; }
    }
}
