namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Registro de TIPOOTRODOCUMENTO_TPE, con las columnas que leen y escriben las clases BD de prestaciones.
    /// </summary>
    public class TipoOtroDocumento_MPE
    {
        public decimal CODTIPOOTRODOCUMENTO { get; set; }
        /// <summary>Nombre del tipo: la lista de tipos de PrestacionActoController lo muestra.</summary>
        public string TIPOOTRODOCUMENTO { get; set; }
    }
}
