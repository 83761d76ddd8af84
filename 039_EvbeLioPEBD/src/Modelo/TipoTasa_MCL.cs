namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Registro de TIPOTASA_TCL, con las columnas que leen y escriben las clases BD de prestaciones.
    /// </summary>
    public class TipoTasa_MCL
    {
        public decimal CODTIPOTASA { get; set; }
    }
}
