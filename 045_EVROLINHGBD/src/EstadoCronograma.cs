namespace EVROLIN.HG.BD
{
    /// <summary>
    /// Resultado de la validacion del cronograma de una novedad (UtilHGBD.CronogramaNovedad y
    /// FechaOcurrenciaDentroDeCronogramaNovedad): si la novedad se permite y el mensaje que lo explica.
    /// </summary>
    public class EstadoCronograma
    {
        private bool bEstado;
        private string sMensaje;

        public EstadoCronograma(bool Estado, string Mensaje)
        {
            bEstado = Estado;
            sMensaje = Mensaje;
        }

        public bool ObtenerEstado()
        {
            return bEstado;
        }

        public string ObtenerMensaje()
        {
            return sMensaje;
        }
    }
}
