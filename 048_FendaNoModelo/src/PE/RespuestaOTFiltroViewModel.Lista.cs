namespace FendaNo.Modelo.PE
{
    using System.Collections.Generic;

    public partial class RespuestaOTFiltroViewModel
    {
        /// <summary>
        /// Result of the search (PE RespuestaOTController: PrestacionOTPrc.CargarFiltroRespuestaAsyncAPI).
        /// </summary>
        public List<RespuestaOTFiltroItem> FiltroLista { get; set; }
    }
}
